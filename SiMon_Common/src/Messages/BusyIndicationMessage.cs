/*
 * Declares a record pairing a busy flag with a text, compared by value.
 */
namespace SiMon_Common.Messages
{
    public record BusyIndicationMessage(bool IsBusy, string Message);
}
