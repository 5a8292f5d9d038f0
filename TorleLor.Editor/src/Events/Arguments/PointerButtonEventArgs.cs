/*
 * Event data naming the pointer button whose state changed.
 */
namespace TorleLor.Editor.Events.Arguments;

public class PointerButtonEventArgs(PointerButton action)
{
    public PointerButton ChangedButton { get; } = action;
}
