/*
 * Declares a memberless record; any two instances are equal by value.
 */
namespace SiMon_Common.Messages
{
    public record AppShutdownMessage();
}
