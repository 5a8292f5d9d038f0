/*
 * A record without members, so every instance compares equal; sending it is the request.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public record ShowLocalHostWindowMessage : IMessage
{
    
}
