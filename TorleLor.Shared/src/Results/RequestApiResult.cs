using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;

namespace TorleLor.Shared.Results;

[GenerateOneOf]
public partial class RequestApiResult : OneOfBase<Success, Error<ErrorData>>;
