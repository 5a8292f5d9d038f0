/*
 * Lets any IMessenger write a line to the editor activity log. The text, priority and optional
 * timestamp are wrapped in an AddMessageToEditorActivityMessage and sent to the recipients
 * registered for that message type.
 */
using System;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces;
using SiMon_Classes;
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Extensions
{
    public static class MessengerExtensions
    {
        public static void AddToActivityLog(this IMessenger messenger, string activityMessage, MessagePriority priority = MessagePriority.Detail, DateTime? timestamp = null)
        {
            // When timestamp is omitted, null is forwarded unchanged in the message.
            var message = new AddMessageToEditorActivityMessage(activityMessage, priority, timestamp);
            messenger.Send(message);
        }
    }
}
