/*
 * Holds the pathfinding options; both the initialisers and Default select AStar8D with compression
 * turned on.
 */
namespace TorleLor.Editor.Pathfinding;

public class PathFindingSettings
{
    public static PathFindingSettings Default => new()
    {
        Algorithm = PathFindingAlgorithm.AStar8D,
        CompressPath = true,
    };
    public bool CompressPath { get; set; } = true;
    public PathFindingAlgorithm Algorithm { get; set; } = PathFindingAlgorithm.AStar8D;
}
