/*
 * Stores an editor item's drawing position as a WPF Point that starts at (0,0); every write goes
 * through the inherited SetProperty.
 */
using TorleLor.Editor.Controls.Base;
using System.Windows;

namespace NorteFen.VisualHelper.MacroEditorV2.EditorItems
{
    public class IOContainerInformation : EditorItemBase
    {
        #region prvParameters
        private Point _DrawingPosition = new();
        #endregion prvParameters

        #region Properties

        public Point DrawingPosition
        {
            get => _DrawingPosition;
            // The value is assigned only through SetProperty, never directly.
            set { SetProperty(ref _DrawingPosition, value); }
        }

        #endregion Properties
    }
}
