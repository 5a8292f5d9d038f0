using System.CodeDom.Compiler;

using System.Collections.Generic;
using OneOf;

namespace SiMon_Common.ReturnValues;

[GenerateOneOf] public partial class MultipleInputDialogResult 
    : OneOfBase<List<string>, Cancelled, Invalid> { }
