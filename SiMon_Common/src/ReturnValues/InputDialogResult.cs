/*
 * Declares a Cancelled marker and a result holding text, Cancelled or Invalid.
 */
using System.CodeDom.Compiler;
using OneOf;
namespace SiMon_Common.ReturnValues;

public class Cancelled
{
    public static readonly Cancelled Default = new Cancelled();
}

[GenerateOneOf]
public partial class InputDialogResult : OneOfBase<string, Cancelled, Invalid> { }
