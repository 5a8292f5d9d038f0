/*
 * Has no members, so receiving it is the whole signal.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class ResourcesHaveBeenSavedMessage : IMessage
{
}
