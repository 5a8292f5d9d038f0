// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Diagnostics;
using System.Windows.Media;

namespace HandyControl.Controls;

/// <summary>A WPF scroll viewer that can also scroll smoothly to a vertical offset.</summary>
public class ScrollViewer : System.Windows.Controls.ScrollViewer
{
    private EventHandler? _Animation;

    /// <summary>Moves from the current vertical offset to <paramref name="offset"/> over <paramref name="milliseconds"/>, easing out.</summary>
    public void ScrollToVerticalOffsetWithAnimation(double offset, double milliseconds = 500)
    {
        StopAnimation();
        double start = VerticalOffset;
        if (milliseconds <= 0)
        {
            ScrollToVerticalOffset(offset);
            return;
        }

        Stopwatch clock = Stopwatch.StartNew();
        _Animation = (_, _) =>
        {
            double progress = Math.Min(1, clock.Elapsed.TotalMilliseconds / milliseconds);
            double eased = 1 - Math.Pow(1 - progress, 3);
            ScrollToVerticalOffset(start + (offset - start) * eased);
            if (progress >= 1)
                StopAnimation();
        };
        CompositionTarget.Rendering += _Animation;
    }

    private void StopAnimation()
    {
        if (_Animation is null)
            return;
        CompositionTarget.Rendering -= _Animation;
        _Animation = null;
    }
}
