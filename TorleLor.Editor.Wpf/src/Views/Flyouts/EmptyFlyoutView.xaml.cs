/*
 * Panel view whose code-behind does nothing beyond loading its markup.
 */
using System.Windows.Controls;

namespace TorleLor.Editor.Views.Flyouts;

public partial class EmptyFlyoutView : UserControl
{
    public EmptyFlyoutView()
    {
        InitializeComponent();
    }
}
