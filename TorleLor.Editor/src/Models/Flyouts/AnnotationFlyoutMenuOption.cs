/*
 * Describes one annotation flyout menu entry as an immutable icon, label and action. The List
 * extension methods let a menu be filled with collection-initializer syntax such as { icon, text,
 * action }. Both Add overloads build the same option; they differ only in argument order.
 */
using SiMon_Common.Enums;
using TorleLor.Editor.Enums.Flyout;
using System.Collections.Generic;

namespace TorleLor.Editor.Models.Flyouts
{
    public class AnnotationFlyoutMenuOption
    {
        /// <summary>
        /// Values are stored exactly as given, with no null or empty check on the text.
        /// </summary>
        public AnnotationFlyoutMenuOption(DialogIconKind buttonIcon, string buttonText, AnnotationFlyoutAction action)
        {
            ButtonIcon = buttonIcon;
            ButtonText = buttonText;
            FlyoutAction = action;
        }

        public DialogIconKind ButtonIcon { get; }
        public string ButtonText { get; }
        public AnnotationFlyoutAction FlyoutAction { get; }
    }


    public static class AnnotationFlyoutMenuOptionExtensions
    {
        public static void Add(this List<AnnotationFlyoutMenuOption> collection, DialogIconKind buttonIcon, string buttonText, AnnotationFlyoutAction action)
            => collection.Add(new AnnotationFlyoutMenuOption(buttonIcon, buttonText, action));

        /// <summary>
        /// Takes the action first and the icon last but forwards to the same constructor, so either
        /// argument order produces an identical option.
        /// </summary>
        public static void Add(this List<AnnotationFlyoutMenuOption> collection, AnnotationFlyoutAction action, string buttonText, DialogIconKind buttonIcon)
            => collection.Add(new AnnotationFlyoutMenuOption(buttonIcon, buttonText, action));
    }
}
