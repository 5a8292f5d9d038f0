// Stand-in for the Dragablz library (not served here): only the types and members this project uses.
// Tabs are shown by a plain WPF TabControl; tearing tabs out into new windows is not part of it.
using System.Windows;
using System.Windows.Controls;

namespace Dragablz;

/// <summary>The tab control; here a plain WPF tab control.</summary>
public class TabablzControl : TabControl
{
}

/// <summary>Asked for a new window when a tab is torn out, and told when a window's last tab has left.</summary>
public interface IInterTabClient
{
    INewTabHost<Window> GetNewHost(IInterTabClient interTabClient, object partition, TabablzControl source);

    TabEmptiedResponse TabEmptiedHandler(TabablzControl tabControl, Window window);
}

/// <summary>A new host for torn-out tabs: the element that holds it and the tab control the tabs go into.</summary>
public interface INewTabHost<out TElement> where TElement : UIElement
{
    TElement Container { get; }

    TabablzControl TabablzControl { get; }
}

public class NewTabHost<TElement> : INewTabHost<TElement> where TElement : UIElement
{
    public NewTabHost(TElement container, TabablzControl tabablzControl)
    {
        Container = container ?? throw new ArgumentNullException(nameof(container));
        TabablzControl = tabablzControl ?? throw new ArgumentNullException(nameof(tabablzControl));
    }

    public TElement Container { get; }

    public TabablzControl TabablzControl { get; }
}

/// <summary>What to do with a window whose last tab has left.</summary>
public enum TabEmptiedResponse
{
    CloseWindowOrLayoutBranch,
    DoNothing,
}
