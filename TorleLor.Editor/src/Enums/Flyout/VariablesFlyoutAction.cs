/*
 * Commands in the variables flyout; AddVariable is the only member.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum VariablesFlyoutAction
{
    AddVariable
}
