// Stand-in for the MahApps.Metro library (not served here): only the types and members this project uses.
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

/// <summary>A side menu of items; here a plain items control.</summary>
public class HamburgerMenu : ItemsControl
{
}
