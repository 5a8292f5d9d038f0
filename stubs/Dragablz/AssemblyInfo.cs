// Stand-in for the Dragablz library (not served here): only the types and members this project uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://dragablz.net/winfx/xaml/dragablz", "Dragablz")]
[assembly: XmlnsDefinition("http://dragablz.net/winfx/xaml/dragablz", "Dragablz.Dockablz")]
[assembly: XmlnsPrefix("http://dragablz.net/winfx/xaml/dragablz", "dragablz")]
