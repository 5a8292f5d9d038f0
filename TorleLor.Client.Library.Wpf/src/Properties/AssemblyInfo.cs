/*
 * The default templates of this library's templated controls (MapsControl, ReadOnlyEditorControl,
 * WpfDiagramControl) are in Themes/Generic.xaml of this assembly.
 */
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
