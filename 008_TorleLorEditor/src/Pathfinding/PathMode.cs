namespace TorleLor.Editor.Pathfinding
{
    public enum PathMode
    {
        /// <summary>
        /// StraightLines skips path finding; the other values match the two PathFindingAlgorithm
        /// options.
        /// </summary>
        StraightLines = 0,
        PathFinding_AStar8D = 1,
        PathFinding_AStar4D = 2
    }
}
