/*
 * Describes a busy state with a text, a global flag and a local identifier. Cancellation stays off
 * until SetCancellable stores an action and sets CanBeCancelled.
 */
using SiMon_Common.Interfaces;
using System;

namespace SiMon_Common.Messages
{
    public class BusyMessage : IMessage
    {
        public Guid ID { get; }
        public bool IsBusy { get; }
        public string? Message { get; }
        public bool IsGlobalBusy { get; }
        public string? LocalIdentifier { get; }
        public bool CanBeCancelled { get; private set; } = false;
        public Action? CancelAction { get; private set; } = null;

        public BusyMessage(bool isBusy, string message = "", bool globalBusy = false, string localID = "")
        {
            // A fresh Guid per instance, so two messages with identical values still differ by ID.
            ID = Guid.NewGuid();
            IsBusy = isBusy;
            Message = message;
            IsGlobalBusy = globalBusy;
            LocalIdentifier = localID;
        }

        /// <summary>
        /// Can be called any time after construction; a later call replaces the stored action.
        /// </summary>
        public void SetCancellable(Action cancelAction)
        {
            CanBeCancelled = true;
            CancelAction = cancelAction;
        }
    }
}
