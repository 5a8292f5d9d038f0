using OneOf;
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Utility.Csv;

[GenerateOneOf]
public partial class HeaderLineParseResult : OneOfBase<HeaderWithColumns, HeaderWithoutColumns, HasNoHeader,Invalid>;
