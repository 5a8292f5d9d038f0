/*
 * Declares an empty record with no members, so all instances compare equal.
 */
namespace SiMon_Common.Messages
{
    public record AppPreShutdownMessage();
}
