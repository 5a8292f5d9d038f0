/*
 * Asks a receiver for the current macro code, which comes back as a string.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SiMon_Common.Messages;

public class RequestCurrentMacroCodeMessage : RequestMessage<string>
{
   
}
