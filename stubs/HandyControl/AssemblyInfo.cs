// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Data")]
[assembly: XmlnsPrefix("https://handyorg.github.io/handycontrol", "hc")]
