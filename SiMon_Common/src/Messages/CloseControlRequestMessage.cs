/*
 * Pairs an identifier with a close reason; the reason defaults to an empty string when the caller
 * omits it.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages
{
    public class CloseControlRequestMessage : IMessage
    {
        public string Identifier { get; }
        public string CloseReason { get; }

        public CloseControlRequestMessage(string identifier, string reason = "")
        {
            Identifier = identifier;
            CloseReason = reason;
        }
    }
}
