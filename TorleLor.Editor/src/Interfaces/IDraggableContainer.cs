/*
 * Declares an editor item that raises its own events for drag start, drag delta and drag
 * completion, and for pointer enter, leave, press and double-click.
 */
using TorleLor.Editor.Events;

namespace TorleLor.Editor.Interfaces;

public interface IDraggableContainer : IEditorItem
{
    event DraggingStartedEventHandler? DragStarted;
    event DraggingCompletedEventHandler? DragCompleted;
    event DraggingDeltaEventHandler? DragDelta;
    event ContainerMouseEnterEventHandler? ContainerMouseEnter;
    event ContainerMouseLeaveEventHandler? ContainerMouseLeave;
    event ContainerMouseDownEventHandler? ContainerMouseDown;
    event ContainerMouseDoubleClickEventHandler? ContainerMouseDoubleClick;
}
