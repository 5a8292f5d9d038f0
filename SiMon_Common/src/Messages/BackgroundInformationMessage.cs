/*
 * Holds a text message with a timestamp; when no timestamp is passed, the constructor stores the
 * local current time instead.
 */
using SiMon_Classes;
using SiMon_Common.Interfaces;
using System;

namespace SiMon_Common.Messages
{
    public class BackgroundInformationMessage : IMessage
    {
        public string Message { get; }
        public DateTime Timestamp { get; }

        public BackgroundInformationMessage(string message, DateTime timestamp = default)
        {
            Message = message;
            // An explicit DateTime.MinValue is also replaced, since it equals default.
            Timestamp = (timestamp == default) ? DateTime.Now : timestamp;
        }
    }
}
