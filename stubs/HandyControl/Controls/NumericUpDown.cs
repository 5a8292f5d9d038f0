// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandyControl.Data;

namespace HandyControl.Controls;

/// <summary>
/// A number box: the text is parsed into Value when Enter is pressed or focus leaves, Up/Down keys and
/// the mouse wheel step Value by Increment, and every change of Value raises ValueChanged.
/// </summary>
public class NumericUpDown : TextBox
{
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
        nameof(ValueChanged), RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<double>>), typeof(NumericUpDown));

    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value), typeof(double), typeof(NumericUpDown),
        new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValueChangedCallback, CoerceValue));

    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
        nameof(Minimum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MinValue, RangeChanged));

    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
        nameof(Maximum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MaxValue, RangeChanged));

    public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
        nameof(Increment), typeof(double), typeof(NumericUpDown), new PropertyMetadata(1d));

    /// <summary>
    /// Unlike HandyControl's NumericUpDown, which shows up and down buttons next to its text, this
    /// stub is a plain text box with no buttons. Its value moves only by typing, the arrow keys or
    /// the wheel.
    /// </summary>
    public NumericUpDown()
    {
        Text = FormatValue(Value);
    }

    public event EventHandler<FunctionEventArgs<double>> ValueChanged
    {
        add => AddHandler(ValueChangedEvent, value);
        remove => RemoveHandler(ValueChangedEvent, value);
    }

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public double Minimum
    {
        get => (double)GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    public double Maximum
    {
        get => (double)GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public double Increment
    {
        get => (double)GetValue(IncrementProperty);
        set => SetValue(IncrementProperty, value);
    }

    private static object CoerceValue(DependencyObject d, object baseValue)
    {
        var box = (NumericUpDown)d;
        return Math.Clamp((double)baseValue, box.Minimum, Math.Max(box.Minimum, box.Maximum));
    }

    private static void RangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => d.CoerceValue(ValueProperty);

    private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var box = (NumericUpDown)d;
        double value = (double)e.NewValue;
        box.Text = FormatValue(value);
        box.RaiseEvent(new FunctionEventArgs<double>(ValueChangedEvent, box) { Info = value });
    }

    /// <summary>
    /// HandyControl formats the text with its ValueFormat and DecimalPlaces settings. This stub has
    /// neither and writes the whole double in the current culture.
    /// </summary>
    private static string FormatValue(double value) => value.ToString(CultureInfo.CurrentCulture);

    /// <summary>Takes the typed text as the value; text that is no number is replaced by the current value.</summary>
    private void CommitText()
    {
        if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value))
            SetCurrentValue(ValueProperty, value);
        Text = FormatValue(Value);
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnLostKeyboardFocus(e);
        CommitText();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Enter:
                CommitText();
                e.Handled = true;
                break;
            case Key.Up:
                SetCurrentValue(ValueProperty, Value + Increment);
                e.Handled = true;
                break;
            case Key.Down:
                SetCurrentValue(ValueProperty, Value - Increment);
                e.Handled = true;
                break;
        }
        base.OnPreviewKeyDown(e);
    }

    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
        if (IsKeyboardFocusWithin)
        {
            SetCurrentValue(ValueProperty, Value + Math.Sign(e.Delta) * Increment);
            e.Handled = true;
        }
        base.OnMouseWheel(e);
    }
}
