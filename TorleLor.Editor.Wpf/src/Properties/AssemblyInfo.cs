/*
 * The default styles of the editor's templated controls (EditorWorkspace and the selection border
 * it holds) are in Themes/Generic.xaml of this assembly.
 */
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
