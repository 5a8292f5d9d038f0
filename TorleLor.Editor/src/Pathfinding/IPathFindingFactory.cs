/*
 * Declares a search that takes parameters and an algorithm chosen by enum value.
 */
namespace TorleLor.Editor.Pathfinding
{
    public interface IPathFindingFactory
    {
        SearchResult Search(PathFindingParameter parameter, PathFindingAlgorithm algorithm);
    }
}
