/*
 * Marks the stage of a segment move: its start, a step during it, or its end.
 */
namespace TorleLor.Editor.Events.Arguments;

public enum SegmentMovementType
{
    Started,
    Movement,
    Finished
}
