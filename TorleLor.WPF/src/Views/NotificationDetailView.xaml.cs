/*
 * Code-behind for the notification detail view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for NotificationDetailView.xaml
/// </summary>
public partial class NotificationDetailView : UserControl
{
	public NotificationDetailView()
	{
		InitializeComponent();
	}
}
