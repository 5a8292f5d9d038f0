/*
 * Holds a close reason, empty when omitted; the public setter lets it change after construction.
 */
using SiMon_Common.Interfaces;
using System.Text.Json.Serialization;

namespace SiMon_Common.Messages
{
    public class CloseRequestMessage : IMessage
    {
        public string CloseReason { get; set; } 

        public CloseRequestMessage(string reason = "")
        {
            CloseReason = reason;
        }
    }
}
