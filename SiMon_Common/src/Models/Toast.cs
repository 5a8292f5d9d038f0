/*
 * Holds a message and its lifetime in milliseconds, defaulting to 3000, which is three seconds.
 */
namespace SiMon_Common.Models
{
    public class Toast
    {
        public string Message { get; }
        public long LifetimeInMS { get; }

        public Toast(string message, long lifetimeInMS = 3000)
        {
            Message = message;
            LifetimeInMS = lifetimeInMS;
        }
    }
}
