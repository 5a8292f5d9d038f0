/*
 * Names the kinds of change to a connection: added, removed or moved segment.
 */
namespace TorleLor.Editor.Models.History;
public enum UpdateConnectionType
{
    AddedSegment = 0,
    RemovedSegment = 1,
    MovedSegment = 2
}
