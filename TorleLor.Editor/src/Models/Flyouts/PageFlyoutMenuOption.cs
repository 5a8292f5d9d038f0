/*
 * Holds one page flyout menu entry as an immutable icon, label and action. The List extension
 * methods let page menus be declared with collection-initializer syntax. Either of the two
 * overloads creates the same PageFlyoutMenuOption.
 */
using SiMon_Common.Enums;
using TorleLor.Editor.Enums.Flyout;
using System.Collections.Generic;

namespace TorleLor.Editor.Models.Flyouts
{
    public class PageFlyoutMenuOption
    {
        /// <summary>
        /// The arguments are assigned unchanged, and the three getter-only properties cannot be
        /// altered afterwards.
        /// </summary>
        public PageFlyoutMenuOption(DialogIconKind buttonIcon, string buttonText, PageFlyoutAction action)
        {
            ButtonIcon = buttonIcon;
            ButtonText = buttonText;
            FlyoutAction = action;
        }

        public DialogIconKind ButtonIcon { get; }
        public string ButtonText { get; }
        public PageFlyoutAction FlyoutAction { get; }
    }


    public static class PageFlyoutMenuOptionExtensions
    {
        public static void Add(this List<PageFlyoutMenuOption> collection, DialogIconKind buttonIcon, string buttonText, PageFlyoutAction action)
            => collection.Add(new PageFlyoutMenuOption(buttonIcon, buttonText, action));

        /// <summary>
        /// The same as the overload above with its parameters reversed. It lets an initializer list
        /// the action before the icon.
        /// </summary>
        public static void Add(this List<PageFlyoutMenuOption> collection, PageFlyoutAction action, string buttonText, DialogIconKind buttonIcon)
            => collection.Add(new PageFlyoutMenuOption(buttonIcon, buttonText, action));
    }
}
