/*
 * Lists path modes, mixing routing strategies with states such as Creating, Editing and Rerouting;
 * values run from zero to thirteen.
 */
namespace TorleLor.Editor.Pathfinding
{
    public enum PathMode
    {
        StraightLines = 0,
        PathFinding_AStar8D = 1,
        PathFinding_AStar4D = 2,
        None = 3,
        Creating = 4,
        Editing = 5,
        HierarchicalPathFinding = 6,
        ModHanan = 7,
        BagOfNodes = 8,
        NoObstacles = 9,
        Rerouting = 10,
        ByFastestPath = 11,
        Orthogonal = 12,
        Tangential = 13
    }
}
