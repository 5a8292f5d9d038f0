/*
 * Links one input and one output IO element, plus extended path data.
 */
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces;
    
public interface IIOConnection : IEditorItem
{
    IIOElement Input { get; }
    IIOElement Output { get; }
    
    ExtendedEditorPathProperties ExtendedConnectionData { get; }
}
