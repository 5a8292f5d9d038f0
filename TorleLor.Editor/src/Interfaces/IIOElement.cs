/*
 * Contract of one IO element. It carries names and a position, and flags for required, trigger,
 * placeholder, hidden, selected and highlighted. It holds a fixed value with its input type, a DK
 * type and an element type. It also has a parent container that may be null, and pointer events.
 */
using SiMon_Classes;
using TorleLor.Editor.Events;

namespace TorleLor.Editor.Interfaces;

public interface IIOElement : IEditorItem
{
    string PName { get; set; }
    string IOName { get; set; }
    int Position { get; set; }
    
    bool IsRequired { get; set; }
    bool IsTrigger { get; set; }
    bool IsPlaceholder { get; set; }
    bool IsHidden { get; set; }
    bool CurrentlySelected { get; set; }
    bool CurrentlyHighlighted { get; set; }
    
    MetaValueInputType MetaValueInputType { get; set; }
    string FixedValue { get; set; }
    clsDataKonfig.DataKonfigTyp IODKType { get; set; }
    IOElementType IOElementType { get; set; }


    string GetDisplayName();
    IIOElementContainer? GetParent();
    IOElementType GetIOElementType();
    
    event PointerButtonEventHandler IOElementMouseDown;
    event EventHandler? IOElementMouseEnter;
    event EventHandler? IOElementMouseLeave;
}
