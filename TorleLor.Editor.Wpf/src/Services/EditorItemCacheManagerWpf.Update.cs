using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using System;
using System.Windows;
using System.Windows.Media;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf
    {
        /// <summary>
        /// Update data display name
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newName"></param>
        public void UpdateDisplayName(Controls.Base.EditorItemBase item, string newName)
        {
            // Items other than macros and data konfig items are ignored, so text and image notes
            // keep their name.
            switch (item)
            {
                case IMacroEditorItem macro:
                    // The macro case goes to the base class overload for macro items.
                    base.UpdateDisplayName(macro, newName);
                    break;
                case DataKonfigItem dk:
                    UpdateDisplayName(dk, newName);
                    break;
            }
        }

        /// <summary>
        /// Update item data display name
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newName"></param>
        private void UpdateDisplayName(DataKonfigItem item, string newName)
        {
            // The lookup comes first, so an item without a cache entry throws before the item
            // itself is renamed.
            var data = GetData(item);

            // Both the canvas item and the saved data are changed, keeping them in step.
            item.DisplayName = newName;
            data.DisplayName = newName;

            // Only the content update is raised; no property change is sent for the dictionary,
            // since its keys are unchanged.
            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the position (coordinates) of an editor item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        public void UpdateItemPosition(EditorWorkspaceItem item, Point position)
        {
            // Unknown item types are skipped and their position is not saved.
            switch (item)
            {
                case IMacroEditorItem macro:
                    UpdatePosition(macro, position);
                    break;
                case DataKonfigItem dk:
                    UpdatePosition(dk, position);
                    break;
                case TextAnnotationItem ann:
                    UpdatePosition(ann, position);
                    break;
                case ImageAnnotationItem img:
                    UpdatePosition(img, position);
                    break;
            }
        }

        /// <summary>
        /// Update the position of a macro item data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        private void UpdatePosition(IMacroEditorItem item, Point position)
        {
            // This GetData overload for macro items is not among those shown and comes from
            // elsewhere in the class.
            var data = GetData(item);

            // The WPF Point is stored as a tuple; ToPoint turns it back when the model is opened.
            var tuple = position.ToTuple();
            data.UpdateCoordinates(tuple);

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the position of a data konfig data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        private void UpdatePosition(DataKonfigItem item, Point position)
        {
            var data = GetData(item);

            var tuple = position.ToTuple();
            data.UpdateCoordinates(tuple);

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the position of a text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        private void UpdatePosition(TextAnnotationItem item, Point position)
        {
            var data = GetData(item);

            var tuple = position.ToTuple();
            data.UpdateCoordinates(tuple);

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the position of an image annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        private void UpdatePosition(ImageAnnotationItem item, Point position)
        {
            var data = GetData(item);

            var tuple = position.ToTuple();
            data.UpdateCoordinates(tuple);

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the value type for an input IO element
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newValue"></param>
        public void UpdateInputMetaValueType(IOElement item, MetaValueInputType newValue)
        {
            // The lookup comes first so a missing entry throws before the element is changed.
            var data = GetData(item);

            item.MetaValueInputType = newValue;
            data.MetaValueInputType = newValue;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the fixed value of an input IO element
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newFixValue"></param>
        public void UpdateInputFixValue(IOElement item, string newFixValue)
        {
            // The fixed value is stored as given, with no check against the value type.
            var data = GetData(item);

            item.FixedValue = newFixValue;
            data.FixValue = newFixValue;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the position of an IO element
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newPosition"></param>
        public void UpdateIOPosition(IOElement item, int newPosition)
        {
            // The index is copied to both sides unchanged, with no range check.
            var data = GetData(item);

            item.Position = newPosition;
            data.Position = newPosition;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the text of the text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newText"></param>
        public void UpdateAnnotationText(TextAnnotationItem item, string newText)
        {
            var data = GetData(item);

            // Only the saved text changes; the canvas item is expected to hold the new text
            // already.
            data.AnnotationString = newText;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the dimensions of the text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newHeight"></param>
        /// <param name="newWidth"></param>
        public void UpdateAnnotationDimensions(TextAnnotationItem item, double newHeight, double newWidth)
        {
            var data = GetData(item);

            // Width and height are written unchecked, so zero or negative sizes are saved as
            // given.
            data.WidthValue = newWidth;
            data.HeightValue = newHeight;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the dimensions of the image annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newHeight"></param>
        /// <param name="newWidth"></param>
        public void UpdateAnnotationDimensions(ImageAnnotationItem item, double newHeight, double newWidth)
        {
            var data = GetData(item);

            data.WidthValue = newWidth;
            data.HeightValue = newHeight;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the font size of the text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newFontSize"></param>
        public void UpdateAnnotationFontSize(TextAnnotationItem item, double newFontSize)
        {
            var data = GetData(item);

            // The canvas item and the saved data get the same size so they match when the model is
            // reopened.
            item.AnnotationFontSize = newFontSize;

            data.FontSize = newFontSize;

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the foreground color of the text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newColor"></param>
        public void UpdateAnnotationForegroundColor(TextAnnotationItem item, Color newColor)
        {
            var data = GetData(item);

            // A new brush is built each time; the saved data keeps only the hex string.
            item.IdleTextForegroundBrush = new SolidColorBrush(newColor);
            data.ForegroundColor = newColor.ToHexString();

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the font weight of the text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="weight"></param>
        public void UpdateAnnotationFontWeight(TextAnnotationItem item, FontWeight weight)
        {
            var data = GetData(item);

            item.AnnotationFontWeight = weight;
            // The WPF FontWeight is saved as an enum and turned back with ToFontWeight when the
            // model is opened.
            data.FontWeight = weight.ToEnum();

            NotifyContentUpdated();
        }

        /// <summary>
        /// Update the background color of the text annotation data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newColor"></param>
        public void UpdateAnnotationBackgroundColor(TextAnnotationItem item, Color newColor)
        {
            var data = GetData(item);

            // The canvas item and the saved data are kept in step, as with the foreground color.
            item.IdleTextBackgroundBrush = new SolidColorBrush(newColor);
            data.BackgroundColor = newColor.ToHexString();

            NotifyContentUpdated();
        }
    }
}
