/*
 * Maps the requested algorithm to a new search object, runs it once and returns its result.
 * Because each call gets a fresh instance, no search state carries over between calls. An
 * algorithm value with no implementation yields an error result.
 */
using SiMon_Common.ReturnValues;

namespace TorleLor.Editor.Pathfinding;

public class PathFindingFactory : IPathFindingFactory
{
    public SearchResult Search(
        PathFindingParameter parameter,
        PathFindingAlgorithm algorithm)
    {
        var implementation = GetImplementation(parameter, algorithm);
        if (implementation is null)
            return new ErrorData($"No implementation for {algorithm}").AsError();

        return implementation.Search();
    }

    private static IPathFindingAlgorithm? GetImplementation(PathFindingParameter parameter, PathFindingAlgorithm algorithm)
    {
        // Any enum value without a case maps to null.
        return algorithm switch
        {
            PathFindingAlgorithm.AStar8D => new AStar8D(parameter),
            PathFindingAlgorithm.AStar4D => new AStar4D(parameter),
            _ => null
        };
    }
}
