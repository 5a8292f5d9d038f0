// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
namespace HandyControl.Controls;

/// <summary>The library's window; here a plain WPF window.</summary>
public class Window : System.Windows.Window
{
}
