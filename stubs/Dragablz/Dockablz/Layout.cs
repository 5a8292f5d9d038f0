// Stand-in for the Dragablz library (not served here): only the types and members this project uses.
using System.Windows.Controls;

namespace Dragablz.Dockablz;

/// <summary>The docking root around a tab control; here it only holds its content.</summary>
public class Layout : ContentControl
{
}
