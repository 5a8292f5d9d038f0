/*
 * Immutable variables flyout menu entry that pairs an icon and label with the action to run when
 * it is chosen.
 */
using SiMon_Common.Enums;
using TorleLor.Editor.Enums.Flyout;

namespace TorleLor.Editor.Models.Flyouts
{
    public class VariablesFlyoutMenuOption
    {
        /// <summary>
        /// Stores the three values unchanged, without validation.
        /// </summary>
        public VariablesFlyoutMenuOption(DialogIconKind buttonIcon, string buttonText, VariablesFlyoutAction action)
        {
            ButtonIcon = buttonIcon;
            ButtonText = buttonText;
            FlyoutAction = action;
        }

        public DialogIconKind ButtonIcon { get; }
        public string ButtonText { get; }
        public VariablesFlyoutAction FlyoutAction { get; }
    }
}
