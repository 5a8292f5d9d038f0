/*
 * Part of the common WPF control library, written from what its callers use. A section header
 * with optional content below it. StartHighlightAnimation lets the header flash briefly, so the
 * user sees which section a "jump to" button scrolled to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SiMon_CommonControls.WPF.Controls;

[TemplatePart(Name = "PART_Highlight", Type = typeof(UIElement))]
public class SimpleHeaderControl : HeaderedContentControl
{
	private UIElement? _Highlight;

	static SimpleHeaderControl()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleHeaderControl), new FrameworkPropertyMetadata(typeof(SimpleHeaderControl)));
	}

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		_Highlight = GetTemplateChild("PART_Highlight") as UIElement;
	}

	/// <summary>
	/// Fades the highlight layer behind the header in and out twice; it ends invisible again. A
	/// running highlight is restarted.
	/// </summary>
	public void StartHighlightAnimation()
	{
		if (_Highlight is null)
		{
			ApplyTemplate();
			if (_Highlight is null) return;
		}

		var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(300)))
		{
			AutoReverse = true,
			RepeatBehavior = new RepeatBehavior(2),
			FillBehavior = FillBehavior.Stop,
		};
		_Highlight.BeginAnimation(UIElement.OpacityProperty, animation);
	}
}
