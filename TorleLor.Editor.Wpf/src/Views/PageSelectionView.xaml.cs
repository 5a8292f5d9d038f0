/*
 * Shows the page selection view; all its behaviour comes from the markup loaded in its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Views;

/// <summary>
/// Interaction logic for PageSelectionView.xaml
/// </summary>
public partial class PageSelectionView : UserControl
{
    public PageSelectionView()
    {
        InitializeComponent();
    }
}
