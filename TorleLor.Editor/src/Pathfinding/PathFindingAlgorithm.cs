/*
 * Lists the selectable path-finding algorithms, with explicit values from zero to four.
 */
namespace TorleLor.Editor.Pathfinding
{
    public enum PathFindingAlgorithm
    {
        AStar8D = 0,
        AStar4D = 1,
        AStarWithPenalty = 2,
        GeneralPath = 3,
        ModHanan = 4
    }
}
