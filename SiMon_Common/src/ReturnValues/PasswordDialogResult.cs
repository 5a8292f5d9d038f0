using System.CodeDom.Compiler;
using OneOf;
namespace SiMon_Common.ReturnValues;

[GenerateOneOf] public partial class PasswordDialogResult : OneOfBase<PasswordInput, Cancelled, Invalid> { }
