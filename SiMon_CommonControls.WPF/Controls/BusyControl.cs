/*
 * Part of the common WPF control library, written from what its callers use. Shows its content
 * and, while IsBusy is true, lays a half-transparent layer over it with a running progress bar and
 * BusyMessage. The layer takes the mouse input, so the content cannot be used while busy.
 */
using System.Windows;
using System.Windows.Controls;

namespace SiMon_CommonControls.WPF.Controls;

public class BusyControl : ContentControl
{
	public static readonly DependencyProperty IsBusyProperty =
		DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(BusyControl),
			new FrameworkPropertyMetadata(false));

	public bool IsBusy
	{
		get => (bool)GetValue(IsBusyProperty);
		set => SetValue(IsBusyProperty, value);
	}

	public static readonly DependencyProperty BusyMessageProperty =
		DependencyProperty.Register(nameof(BusyMessage), typeof(string), typeof(BusyControl),
			new FrameworkPropertyMetadata(string.Empty));

	/// <summary>
	/// Shown under the progress bar while busy; may be empty.
	/// </summary>
	public string BusyMessage
	{
		get => (string)GetValue(BusyMessageProperty);
		set => SetValue(BusyMessageProperty, value);
	}

	static BusyControl()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyControl), new FrameworkPropertyMetadata(typeof(BusyControl)));
	}
}
