using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.DTO;
namespace TorleLor.Shared.Results;
// Used for API results that give back a JwtToken OR "no content" i.e. a 404 response 
[GenerateOneOf]
public partial class ApiSubNrResults : OneOfBase<Success<JwtTokenDto>, NoContent, Error<ErrorData>>;
