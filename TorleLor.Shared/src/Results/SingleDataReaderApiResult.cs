using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.DTO;

namespace TorleLor.Shared.Results;

[GenerateOneOf]
public partial class SingleDataReaderApiResult : OneOfBase<Success<DataReaderDTO>, NoContent, Error<ErrorData>>;
