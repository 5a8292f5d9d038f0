using OneOf;
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Utility.Csv;

/// <summary>
/// Why a CSV line gave no values: it was a comment, it could not be parsed, or it was empty.
/// </summary>
[GenerateOneOf]
public partial class InvalidCsvLine : OneOfBase<Comment, NotParsable, Empty>;

/// <summary>
/// Either the values of one line or the reason the line has none.
/// </summary>
[GenerateOneOf]
public partial class DateTimeDoubleResult : OneOfBase<DateTimeDouble, InvalidCsvLine>;
