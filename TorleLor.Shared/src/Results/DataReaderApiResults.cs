using System.Collections.Generic;
using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.DTO;

namespace TorleLor.Shared.Results;

[GenerateOneOf]
public partial class DataReaderApiResults : OneOfBase<Success<List<DataReaderDTO>>, NoContent, Error<ErrorData>>;
