/*
 * Editor item that returns its inputs and outputs as separate lists and raises IO element
 * selection, enter and leave events.
 */
using TorleLor.Editor.Events;

namespace TorleLor.Editor.Interfaces;

public interface IIOElementContainer : IEditorItem
{
    event IOElementSelectedEventHandler? IOElementSelected;
    event IOElementMouseEnterEventHandler? IOElementMouseEnter;
    event IOElementMouseLeaveEventHandler? IOElementMouseLeave;
    
    string ItemDescription { get; }
    
    List<IIOElement> GetInputs();
    List<IIOElement> GetOutputs();
}
