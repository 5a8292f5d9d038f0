/*
 * Panel view whose code-behind does nothing but load its markup.
 */
using System.Windows.Controls;

namespace TorleLor.Editor.Views.Flyouts;

public partial class AnnotationsFlyoutView : UserControl
{
    public AnnotationsFlyoutView()
    {
        InitializeComponent();
    }
}
