/*
 * Part of the common WPF control library, written from what its callers use. A content control
 * that shows its content scaled by ContentScale and shifted by ContentOffsetX/Y. The offsets are
 * in content coordinates: the content point (ContentOffsetX, ContentOffsetY) sits at the top-left
 * corner of the viewport, so a content point p appears at (p - offset) * ContentScale. Zooming
 * about a point keeps that content point where it is on screen; the animated variants ease the
 * scale or the offsets to their target. GetContentPosition/SetContentPosition read and restore
 * offsets and scale together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SiMon_Common.Models;

namespace SiMon_CommonControls.WPF.Controls;

[TemplatePart(Name = "PART_Content", Type = typeof(FrameworkElement))]
public class ZoomAndPanControl : ContentControl
{
	#region Dependency Properties

	public static readonly DependencyProperty ContentScaleProperty =
		DependencyProperty.Register(nameof(ContentScale), typeof(double), typeof(ZoomAndPanControl),
			new FrameworkPropertyMetadata(1.0, ContentScalePropertyChanged, CoerceContentScale));

	/// <summary>
	/// 1 shows the content at its own size. The value is kept between MinContentScale and
	/// MaxContentScale.
	/// </summary>
	public double ContentScale
	{
		get => (double)GetValue(ContentScaleProperty);
		set
		{
			StopAnimation(ContentScaleProperty);
			SetValue(ContentScaleProperty, value);
		}
	}

	public static readonly DependencyProperty MinContentScaleProperty =
		DependencyProperty.Register(nameof(MinContentScale), typeof(double), typeof(ZoomAndPanControl),
			new FrameworkPropertyMetadata(0.05, ScaleLimitPropertyChanged));

	public double MinContentScale
	{
		get => (double)GetValue(MinContentScaleProperty);
		set => SetValue(MinContentScaleProperty, value);
	}

	public static readonly DependencyProperty MaxContentScaleProperty =
		DependencyProperty.Register(nameof(MaxContentScale), typeof(double), typeof(ZoomAndPanControl),
			new FrameworkPropertyMetadata(10.0, ScaleLimitPropertyChanged));

	public double MaxContentScale
	{
		get => (double)GetValue(MaxContentScaleProperty);
		set => SetValue(MaxContentScaleProperty, value);
	}

	public static readonly DependencyProperty ContentOffsetXProperty =
		DependencyProperty.Register(nameof(ContentOffsetX), typeof(double), typeof(ZoomAndPanControl),
			new FrameworkPropertyMetadata(0.0, ContentOffsetPropertyChanged));

	/// <summary>
	/// The content X coordinate shown at the left edge of the viewport.
	/// </summary>
	public double ContentOffsetX
	{
		get => (double)GetValue(ContentOffsetXProperty);
		set
		{
			StopAnimation(ContentOffsetXProperty);
			SetValue(ContentOffsetXProperty, value);
		}
	}

	public static readonly DependencyProperty ContentOffsetYProperty =
		DependencyProperty.Register(nameof(ContentOffsetY), typeof(double), typeof(ZoomAndPanControl),
			new FrameworkPropertyMetadata(0.0, ContentOffsetPropertyChanged));

	/// <summary>
	/// The content Y coordinate shown at the top edge of the viewport.
	/// </summary>
	public double ContentOffsetY
	{
		get => (double)GetValue(ContentOffsetYProperty);
		set
		{
			StopAnimation(ContentOffsetYProperty);
			SetValue(ContentOffsetYProperty, value);
		}
	}

	public static readonly DependencyProperty AnimationDurationProperty =
		DependencyProperty.Register(nameof(AnimationDuration), typeof(double), typeof(ZoomAndPanControl),
			new FrameworkPropertyMetadata(0.4));

	/// <summary>
	/// Length of the animated zoom and snap in seconds.
	/// </summary>
	public double AnimationDuration
	{
		get => (double)GetValue(AnimationDurationProperty);
		set => SetValue(AnimationDurationProperty, value);
	}

	#endregion

	#region Fields

	private readonly ScaleTransform _ContentScaleTransform = new();
	private readonly TranslateTransform _ContentOffsetTransform = new();
	private FrameworkElement? _ContentElement;
	private readonly Dictionary<DependencyProperty, AnimationTimeline> _RunningAnimations = new();

	/// <summary>
	/// While an animated zoom runs, every scale step moves the offsets so that this content point
	/// stays at _ZoomFocusViewport.
	/// </summary>
	private bool _KeepZoomFocus;
	private Point _ZoomFocusContent;
	private Point _ZoomFocusViewport;

	#endregion

	static ZoomAndPanControl()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(typeof(ZoomAndPanControl)));
		// Mouse events reach the control on empty areas too, so panning can start anywhere.
		BackgroundProperty.OverrideMetadata(typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender));
		ClipToBoundsProperty.OverrideMetadata(typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(true));
	}

	#region Viewport

	/// <summary>
	/// Width of the viewport measured in content coordinates.
	/// </summary>
	private double ContentViewportWidth => ActualWidth / ContentScale;

	/// <summary>
	/// Height of the viewport measured in content coordinates.
	/// </summary>
	private double ContentViewportHeight => ActualHeight / ContentScale;

	#endregion

	#region Zoom and Pan

	/// <summary>
	/// Zooms to the new scale while the given content point stays at the same place in the
	/// viewport. For example, at scale 1 and offset 0 the point (200, 100) is on screen at
	/// (200, 100); after zooming to 2 the offset becomes (100, 50), so the point stays there.
	/// </summary>
	public void ZoomAboutPoint(double newContentScale, Point contentZoomFocus)
	{
		StopAllAnimations();

		double viewportX = (contentZoomFocus.X - ContentOffsetX) * ContentScale;
		double viewportY = (contentZoomFocus.Y - ContentOffsetY) * ContentScale;

		SetValue(ContentScaleProperty, newContentScale);
		// The scale may have been coerced, so the offsets are computed from the scale now set.
		double scale = ContentScale;
		SetValue(ContentOffsetXProperty, contentZoomFocus.X - viewportX / scale);
		SetValue(ContentOffsetYProperty, contentZoomFocus.Y - viewportY / scale);
	}

	/// <summary>
	/// Zooms about the centre of the viewport.
	/// </summary>
	public void ZoomTo(double newContentScale)
	{
		ZoomAboutPoint(newContentScale, GetViewportCenterInContent());
	}

	/// <summary>
	/// Eases the scale to the new value about the centre of the viewport.
	/// </summary>
	public void AnimatedZoomTo(double newContentScale)
	{
		StopAllAnimations();

		_ZoomFocusContent = GetViewportCenterInContent();
		_ZoomFocusViewport = new Point(ActualWidth / 2, ActualHeight / 2);
		_KeepZoomFocus = true;

		double target = (double)CoerceContentScale(this, newContentScale);
		StartAnimation(ContentScaleProperty, target, () => _KeepZoomFocus = false);
	}

	/// <summary>
	/// Eases the offsets so that the given content point ends up in the centre of the viewport;
	/// the scale stays as it is.
	/// </summary>
	public void AnimatedSnapTo(Point contentPoint)
	{
		StopAllAnimations();

		double targetX = contentPoint.X - ContentViewportWidth / 2;
		double targetY = contentPoint.Y - ContentViewportHeight / 2;

		StartAnimation(ContentOffsetXProperty, targetX);
		StartAnimation(ContentOffsetYProperty, targetY);
	}

	public ContentPosition GetContentPosition()
	{
		return new ContentPosition(ContentOffsetX, ContentOffsetY, ContentScale);
	}

	/// <summary>
	/// Restores offsets and scale as they were read by GetContentPosition.
	/// </summary>
	public void SetContentPosition(ContentPosition position)
	{
		StopAllAnimations();

		SetValue(ContentScaleProperty, position.Scale);
		SetValue(ContentOffsetXProperty, position.XOffset);
		SetValue(ContentOffsetYProperty, position.YOffset);
	}

	private Point GetViewportCenterInContent()
	{
		return new Point(ContentOffsetX + ContentViewportWidth / 2, ContentOffsetY + ContentViewportHeight / 2);
	}

	#endregion

	#region Animation

	/// <summary>
	/// The animation holds its end value until it completes; then the end value becomes the
	/// property's own value and the animation is removed, so later assignments take effect.
	/// </summary>
	private void StartAnimation(DependencyProperty property, double toValue, Action? completed = null)
	{
		var duration = new Duration(TimeSpan.FromSeconds(AnimationDuration));
		var animation = new DoubleAnimation(toValue, duration)
		{
			EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut },
		};

		animation.Completed += (_, _) =>
		{
			// A newer animation or a direct assignment has replaced this one.
			if (!ReferenceEquals(_RunningAnimations.GetValueOrDefault(property), animation)) return;

			_RunningAnimations.Remove(property);
			SetValue(property, toValue);
			BeginAnimation(property, null);
			completed?.Invoke();
		};

		_RunningAnimations[property] = animation;
		BeginAnimation(property, animation);
	}

	/// <summary>
	/// Keeps the value the animation has reached and removes the animation.
	/// </summary>
	private void StopAnimation(DependencyProperty property)
	{
		if (!_RunningAnimations.Remove(property)) return;

		double currentValue = (double)GetValue(property);
		BeginAnimation(property, null);
		SetValue(property, currentValue);

		if (property == ContentScaleProperty)
			_KeepZoomFocus = false;
	}

	private void StopAllAnimations()
	{
		StopAnimation(ContentScaleProperty);
		StopAnimation(ContentOffsetXProperty);
		StopAnimation(ContentOffsetYProperty);
	}

	#endregion

	#region Property Changes

	private static object CoerceContentScale(DependencyObject d, object baseValue)
	{
		var control = (ZoomAndPanControl)d;
		double value = (double)baseValue;
		return Math.Min(Math.Max(value, control.MinContentScale), control.MaxContentScale);
	}

	private static void ScaleLimitPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		d.CoerceValue(ContentScaleProperty);
	}

	private static void ContentScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var control = (ZoomAndPanControl)d;
		double scale = (double)e.NewValue;
		control._ContentScaleTransform.ScaleX = scale;
		control._ContentScaleTransform.ScaleY = scale;

		if (control._KeepZoomFocus)
		{
			control.SetValue(ContentOffsetXProperty, control._ZoomFocusContent.X - control._ZoomFocusViewport.X / scale);
			control.SetValue(ContentOffsetYProperty, control._ZoomFocusContent.Y - control._ZoomFocusViewport.Y / scale);
		}
	}

	private static void ContentOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var control = (ZoomAndPanControl)d;
		control._ContentOffsetTransform.X = -control.ContentOffsetX;
		control._ContentOffsetTransform.Y = -control.ContentOffsetY;
	}

	#endregion

	#region Layout

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();

		if (_ContentElement is not null)
			_ContentElement.RenderTransform = Transform.Identity;

		_ContentElement = GetTemplateChild("PART_Content") as FrameworkElement;
		if (_ContentElement is null) return;

		// The offset is applied first, in content coordinates, and then the scale.
		var transformGroup = new TransformGroup();
		transformGroup.Children.Add(_ContentOffsetTransform);
		transformGroup.Children.Add(_ContentScaleTransform);
		_ContentElement.RenderTransformOrigin = new Point(0, 0);
		_ContentElement.RenderTransform = transformGroup;
	}

	/// <summary>
	/// The content is measured without limits, because it may be larger than the viewport.
	/// </summary>
	protected override Size MeasureOverride(Size constraint)
	{
		var infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
		Size childSize = base.MeasureOverride(infiniteSize);

		double width = double.IsInfinity(constraint.Width) ? childSize.Width : constraint.Width;
		double height = double.IsInfinity(constraint.Height) ? childSize.Height : constraint.Height;
		return new Size(width, height);
	}

	/// <summary>
	/// The content is arranged at least at its desired size, so it is not clipped before it is
	/// transformed; the control itself clips to the viewport.
	/// </summary>
	protected override Size ArrangeOverride(Size arrangeBounds)
	{
		if (VisualChildrenCount > 0 && GetVisualChild(0) is UIElement child)
		{
			double width = Math.Max(child.DesiredSize.Width, arrangeBounds.Width);
			double height = Math.Max(child.DesiredSize.Height, arrangeBounds.Height);
			child.Arrange(new Rect(0, 0, width, height));
		}

		return arrangeBounds;
	}

	/// <summary>
	/// Fills the viewport with the background, under the content, so that the whole viewport
	/// receives mouse input.
	/// </summary>
	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);
		drawingContext.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(RenderSize));
	}

	#endregion
}
