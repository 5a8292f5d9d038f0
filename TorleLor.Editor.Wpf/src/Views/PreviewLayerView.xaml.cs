/*
 * Shows the preview layer view; its content and bindings come from the markup loaded in its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Views;

/// <summary>
/// Interaction logic for PreviewLayerView.xaml
/// </summary>
public partial class PreviewLayerView : UserControl
{
    public PreviewLayerView()
    {
        InitializeComponent();
    }
}
