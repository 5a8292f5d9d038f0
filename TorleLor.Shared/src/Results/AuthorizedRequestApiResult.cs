using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;

namespace TorleLor.Shared.Results;

[GenerateOneOf]
public partial class AuthorizedRequestApiResult : OneOfBase<Success, Unauthorized, Error<ErrorData>>;
