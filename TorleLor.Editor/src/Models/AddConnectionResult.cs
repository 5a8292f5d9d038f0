using SiMon_Common.ReturnValues;
using TorleLor.Editor.Interfaces;
using OneOf;
using OneOf.Types;

namespace TorleLor.Editor.Models
{
    /// <summary>
    /// <see cref="Success{IIOConnection}"/> <see cref="Error{ErrorData}"/>
    /// </summary>
    [GenerateOneOf]
    public partial class AddConnectionResult : OneOfBase<Success<IIOConnection>, Error<ErrorData>>
    {

    }
}
