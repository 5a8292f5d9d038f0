using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;

namespace TorleLor.Editor.Utility;

[GenerateOneOf]
public partial class DatakonfigIOCheckResult : OneOfBase<Success, Error<ErrorData>>;
