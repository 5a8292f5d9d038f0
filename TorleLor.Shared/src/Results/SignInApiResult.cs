using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.DTO;

namespace TorleLor.Shared.Results;

[GenerateOneOf]
public partial class SignInApiResult : OneOfBase<Success<JwtTokenDto>, Error<ErrorData>>
{
}
