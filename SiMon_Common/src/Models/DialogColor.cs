/*
 * Abstract base that stores an untyped color object for dialog color implementations.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Models;
public abstract class DialogColor : IDialogColor
{
    public object Color { get; }

    protected DialogColor(object color)
    {
        Color = color;
    }
}
