/*
 * Declares a record with one optional payload, null when omitted.
 */
namespace SiMon_Common.Messages
{
    public record NavigateBackMessage(object Payload = null);
}
