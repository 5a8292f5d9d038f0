/*
 * Carries a list of data configurations together with one value for them, plus a flag that is
 * false by default. The message expects no reply.
 */
using System.Collections.Generic;
using SiMon_Classes;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class PushDataKonfigValueMessage(List<clsDataKonfig> dataKonfigs, object value, bool pushImmediately = false) : IMessage
{
    public List<clsDataKonfig> DataKonfigs { get; } = dataKonfigs;
    /// <summary>
    /// The value is typed as object, so a receiver has to cast it to the type it expects.
    /// </summary>
    public object Value { get; } = value;
    public bool PushImmediately { get; } = pushImmediately;
}
