// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows;

namespace HandyControl.Data;

/// <summary>Routed event arguments that carry one value, e.g. the new value of a NumericUpDown.</summary>
public class FunctionEventArgs<T> : RoutedEventArgs
{
    public FunctionEventArgs(T info) => Info = info;

    public FunctionEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
    {
    }

    public T Info { get; set; }
}
