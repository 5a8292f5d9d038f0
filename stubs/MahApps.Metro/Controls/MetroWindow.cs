// Stand-in for the MahApps.Metro library (not served here): only the types and members this project uses.
using System.Windows;

namespace MahApps.Metro.Controls;

/// <summary>The library's styled window; here a plain WPF window.</summary>
public class MetroWindow : Window
{
}
