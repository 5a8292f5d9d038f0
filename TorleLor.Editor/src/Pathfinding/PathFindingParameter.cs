/*
 * Bundles the grid to search with the source and destination positions, which the search
 * constructor reads once.
 */
namespace TorleLor.Editor.Pathfinding;

public record PathFindingParameter(
    SearchGrid Grid,
    Coordinate2D SourceNode,
    Coordinate2D DestinationNode);
