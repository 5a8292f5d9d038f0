/*
 * Re-raises a model configuration from a child control as its own CopyConfigToOthers event,
 * keeping the original sender, so a parent can copy it to the other models.
 */
using System;
using System.Windows.Controls;

using HandyControl.Controls;

using TorleLor.Client.Library.Models;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for RequestConfigurationView.xaml
/// </summary>
public partial class RequestConfigurationView : UserControl
{
	public event EventHandler<ModelConfiguration> CopyConfigToOthers;

	public RequestConfigurationView()
	{
		InitializeComponent();
	}

	private void CopyModelConfigurationHandler(object sender, ModelConfiguration e)
	{
		CopyConfigToOthers?.Invoke(sender, e);
	}
}
