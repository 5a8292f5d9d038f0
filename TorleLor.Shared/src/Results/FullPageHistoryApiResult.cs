using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.DTO;
namespace TorleLor.Shared.Results;
[GenerateOneOf]
public partial class FullPageHistoryApiResult : OneOfBase<Success<EditorPageHistoryDto>, NoContent, Error<ErrorData>>;
