/*
 * Declares an algorithm whose parameterless Search returns a SearchResult.
 */
namespace TorleLor.Editor.Pathfinding
{
    public interface IPathFindingAlgorithm
    {
        SearchResult Search();
    }
}
