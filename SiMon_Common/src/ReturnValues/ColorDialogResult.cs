using OneOf;
using SiMon_Common.Models;

// ReSharper disable once CheckNamespace
    namespace SiMon_Common.ReturnValues;

[GenerateOneOf]
public partial class ColorDialogResult : OneOfBase<DialogColor, Cancelled, Invalid>;
