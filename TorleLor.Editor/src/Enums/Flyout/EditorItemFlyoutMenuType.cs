/*
 * Which item flyout menu is open; Empty is the default zero value.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum EditorItemFlyoutMenuType
{
    Empty, Pages, Variables, SimulationModels, Annotations, ActivityInformation, ArithmeticOperations
}
