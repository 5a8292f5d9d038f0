/*
 * Carries an optional payload; HasPayload is true only when a non-null payload was passed, so
 * passing null behaves like the parameterless constructor.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages
{
    public class CloseLocalWindowMessage : IMessage
    {
        public bool HasPayload { get; }
        public object? Payload { get; }

        public CloseLocalWindowMessage() 
        {
            HasPayload = false;
        }

        public CloseLocalWindowMessage(object? payload)
        {
            HasPayload = (payload is not null);
            Payload = payload;
        }
    }
}
