using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;

namespace TorleLor.Editor.Pathfinding
{
    [GenerateOneOf]
    public partial class SearchResult : OneOfBase<Success<List<Coordinate2D>>, Error<ErrorData>>
    {
    }
}
