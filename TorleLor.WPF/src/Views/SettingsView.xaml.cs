/*
 * Code-behind for the settings view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SettingsView.xaml
/// </summary>
public partial class SettingsView : UserControl
{
	public SettingsView()
	{
		InitializeComponent();
	}
}
