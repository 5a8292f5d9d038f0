/*
 * Menu panel view whose code-behind only loads its markup.
 */
using System.Windows.Controls;

namespace TorleLor.Editor.Views.Flyouts;

public partial class EditorItemFlyoutMenuView : UserControl
{
    public EditorItemFlyoutMenuView()
    {
        InitializeComponent();
    }
}
