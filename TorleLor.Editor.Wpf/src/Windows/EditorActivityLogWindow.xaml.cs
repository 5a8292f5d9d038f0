/*
 * Window that lists the editor activities of its data context, an IEditorActivityLogViewModel,
 * with buttons to clear them or save them to a file.
 */
using MahApps.Metro.Controls;

namespace TorleLor.Editor.Windows
{
    public partial class EditorActivityLogWindow : MetroWindow
    {
        public EditorActivityLogWindow()
        {
            InitializeComponent();
        }
    }
}
