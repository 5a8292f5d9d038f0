/*
 * User prompts shown during placement and connection. The text of each prompt is held in its
 * Description attribute.
 */
using System.ComponentModel;

namespace TorleLor.Editor.Enums;

public enum EditorMessageType
{
    [Description("Please drag item into the work bench area")]
    DragIntoWorkbench,
    [Description("Place item at current position")]
    PlaceAtCurrentPosition,
    [Description("Select another IO pin to connect items")]
    WaitForSecondIO
}
