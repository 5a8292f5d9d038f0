using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Interfaces;
using System.Diagnostics.CodeAnalysis;
using OneOf;
using SiMon_Classes;

namespace TorleLor.Editor.Models;

/// <summary>
/// A immuatable class to represent the connection between two IOElements
/// </summary>
public sealed class IOConnection : IIOConnection, IEquatable<IOConnection>
{
    public IOElement Input { get; }
    IIOElement IIOConnection.Input => Input;
    
    public IOElement Output { get; }
    IIOElement IIOConnection.Output => Output;
    /// <summary>
    /// ID takes no part in equality or the hash, so two connections with different IDs but the same
    /// ends are equal.
    /// </summary>
    public Guid ID { get; set; }
    
    public ExtendedEditorPathProperties ExtendedConnectionData { get; }
    
    private IOConnection([NotNull]IOElement input, [NotNull]IOElement output,
        ExtendedEditorPathProperties? extendedData = null)
    {
        ID = Guid.NewGuid();
        Input = input;
        Output = output;
        extendedData ??= new ExtendedEditorPathProperties();
        ExtendedConnectionData = extendedData;
    }

    /// <summary>
    /// Creates a connection between two items of type <see cref="IOElement"/>
    /// </summary>
    /// <param name="io1">An element of type <see cref="IOElement"/> which will be bounded</param>
    /// <param name="io2">An element of type <see cref="IOElement"/> which will be bounded</param>
    /// <param name="extendedData">Additional data of the connection. A default instance is used when omitted</param>
    /// <returns></returns>
    public static OneOf<IOConnection, NullArgumentError, SameTypeError> CreateConnection(IOElement io1, IOElement io2, ExtendedEditorPathProperties? extendedData = null)
    {
        if (io1 is null)
            return new NullArgumentError(nameof(io1));
            
        if (io2 is null)
            return new NullArgumentError(nameof(io2));

        var type1 = io1.IOElementType;
        var type2 = io2.IOElementType;
        
        if (type1 == type2) return SameTypeError.Default;

        IOElement input, output;
        
        // type1 and type2 differ here, so if io1 is not the input, io2 is taken as the input.
        if (type1 == IOElementType.Input)
        {
            input = io1;
            output = io2;
        }
        else
        {
            input = io2;
            output = io1;
        }
        
        return new IOConnection(input, output, extendedData);
    }

    /// <summary>
    /// Compares it's input and output with another connection
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(IOConnection? other)
    {
        // Handles null: other?.Input gives null, which differs from a non-null Input.
        return Equals(other?.Input, Input) && Equals(other?.Output, Output);
    }

    /// <summary>
    /// Tries to convert a caller into a connection. Otherwise it will return false. Further convert the caller into a connection and hands it over to the Equals method.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object? obj)
    {
        var otherConnection = obj as IOConnection;
        if (otherConnection is null)
            return false;
        
        return Equals(otherConnection);
    }

    /// <summary>
    /// Builds a hash code from its input and output.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Must stay consistent with Equals: it uses only Input and Output, never ID.
        return HashCode.Combine(Input, Output);
    }
}
