/*
 * Wraps one result of any type; receivers must cast Result themselves.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;
public class ResultReadyMessage(object result) : IMessage
{
    public object Result { get; } = result;
}
