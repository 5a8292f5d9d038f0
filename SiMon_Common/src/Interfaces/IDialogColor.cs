/*
 * Exposes a dialog colour typed as object, so callers cast it to the type they expect.
 */
namespace SiMon_Common.Interfaces;

public interface IDialogColor
{
    public object Color { get; }
}
