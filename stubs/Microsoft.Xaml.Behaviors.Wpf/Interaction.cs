// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served here): only what this project's
// XAML uses, an event trigger on an element that invokes a bound command, optionally with the
// event's arguments.
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// Holds the triggers of an element; XAML fills the collection through <c>Interaction.Triggers</c>.
/// </summary>
public static class Interaction
{
    public static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
        "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

    public static TriggerCollection GetTriggers(DependencyObject element)
    {
        if (element.GetValue(TriggersProperty) is not TriggerCollection triggers)
        {
            triggers = new TriggerCollection(element);
            element.SetValue(TriggersProperty, triggers);
        }
        return triggers;
    }
}

/// <summary>
/// The triggers of one element. Being a freezable value of the element's property, it and its
/// triggers and actions inherit the element's data context, so their bindings resolve.
/// </summary>
public sealed class TriggerCollection : FreezableCollection<EventTrigger>
{
    private readonly DependencyObject? _Owner;

    public TriggerCollection() { }

    internal TriggerCollection(DependencyObject owner)
    {
        _Owner = owner;
        ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (_, e) =>
        {
            foreach (EventTrigger trigger in e.NewItems ?? Array.Empty<EventTrigger>())
                trigger.Attach(_Owner);
        };
    }

    protected override Freezable CreateInstanceCore() => new TriggerCollection();
}

/// <summary>
/// Runs its actions each time the owner raises the event named <see cref="EventName"/>.
/// </summary>
[ContentProperty(nameof(Actions))]
public sealed class EventTrigger : Freezable
{
    public static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
        nameof(Actions), typeof(FreezableCollection<InvokeCommandAction>), typeof(EventTrigger));

    public EventTrigger()
    {
        SetValue(ActionsProperty, new FreezableCollection<InvokeCommandAction>());
    }

    public string EventName { get; set; } = "Loaded";

    public FreezableCollection<InvokeCommandAction> Actions => (FreezableCollection<InvokeCommandAction>)GetValue(ActionsProperty);

    internal void Attach(DependencyObject owner)
    {
        var eventInfo = owner.GetType().GetEvent(EventName, BindingFlags.Public | BindingFlags.Instance)
            ?? throw new ArgumentException($"{owner.GetType().Name} has no event {EventName}.");
        var handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!;
        eventInfo.AddEventHandler(owner, Delegate.CreateDelegate(eventInfo.EventHandlerType!, this, handler));
    }

    private void OnEvent(object sender, EventArgs args)
    {
        foreach (var action in Actions)
            action.Invoke(args);
    }

    protected override Freezable CreateInstanceCore() => new EventTrigger();
}

/// <summary>
/// Executes <see cref="Command"/> with <see cref="CommandParameter"/>, or with the event's
/// arguments when <see cref="PassEventArgsToCommand"/> is set and no parameter is given.
/// </summary>
public sealed class InvokeCommandAction : Freezable
{
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
        nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public bool PassEventArgsToCommand { get; set; }

    internal void Invoke(EventArgs args)
    {
        var parameter = CommandParameter ?? (PassEventArgsToCommand ? args : null);
        if (Command is { } command && command.CanExecute(parameter))
            command.Execute(parameter);
    }

    protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
}
