/*
 * Empty marker passed when dragging starts; it carries no data.
 */
namespace TorleLor.Editor.Events.Arguments;

public class DraggingStartedEventArgs
{
}
