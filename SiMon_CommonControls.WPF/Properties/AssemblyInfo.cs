/*
 * Part of the common WPF control library. The default styles of its controls (ZoomAndPanControl,
 * BusyControl, SimpleHeaderControl) are in Themes/Generic.xaml of this assembly.
 */
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
