/*
 * Settings page whose code-behind only loads its markup.
 */
using System.Windows.Controls;

namespace TorleLor.Editor.Views.Settings;

public partial class ConfigurationSettings : UserControl
{
    public ConfigurationSettings()
    {
        InitializeComponent();
    }
}
