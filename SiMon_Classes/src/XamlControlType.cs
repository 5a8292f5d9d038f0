/*
 * Maps each XAML control kind to its simon control name through the SimonControlName attribute.
 * The mapping is not one-to-one: three pairs share a name, so the name alone cannot tell which
 * member was meant.
 */
using System.ComponentModel;

namespace SiMon_Classes;

/// <summary>
/// The available XAML controls.
/// </summary>
public enum XamlControlType
{
	[SimonControlName("simonBrowser")]
	Browser,
	[SimonControlName("simonButton")]
	Button,
	[SimonControlName("simonComboBox")]
	ComboBox,
	[SimonControlName("simonContainer")]
	Container,
	[SimonControlName("simonControl")]
	Control,
	[SimonControlName("simonDashboard")]
	Dashboard,
	[SimonControlName("simonDataDisplay")]
	DataDisplay,
	[SimonControlName("simonDiagramm")]
	Diagram,
	[SimonControlName("simonDiagramm2")]
	Diagram2,
	/// <summary>
	/// Diagram2WithStyle reuses simonDiagramm2, the same name as Diagram2.
	/// </summary>
	[SimonControlName("simonDiagramm2")]
	Diagram2WithStyle,
	[SimonControlName("simonExport")]
	Export,
	[SimonControlName("simonGauge")]
	Gauge,
	/// <summary>
	/// GaugeWithStyle shares simonGauge with Gauge.
	/// </summary>
	[SimonControlName("simonGauge")]
	GaugeWithStyle,
	[SimonControlName("simonHorizontalSlider")]
	HorizontalSlider,
	[SimonControlName("simonImage")]
	Image,
	[SimonControlName("simonInclude")]
	Include,
	[SimonControlName("simonJogButton")]
	JogButton,
	[SimonControlName("simonLabel")]
	Label,
	/// <summary>
	/// LabelWithStyles shares simonLabel with Label.
	/// </summary>
	[SimonControlName("simonLabel")]
	LabelWithStyles,
	[SimonControlName("simonList")]
	List,
	[SimonControlName("simonText")]
	Text,
	[SimonControlName("simonTimeout")]
	Timeout,
	[SimonControlName("simonRangeSliderHorizontal")]
	RangeSliderHorizontal,
	[SimonControlName("simonRangeSliderVertical")]
	RangeSliderVertical,
	[SimonControlName("simonPasswordChange")]
	PasswordChange,
	[SimonControlName("simonRefreshXAML")]
	RefreshXAML,
	/// <summary>
	/// Toggle's control name is simonControlToggle.
	/// </summary>
	[SimonControlName("simonControlToggle")]
	Toggle,
	[SimonControlName("simonValueBar")]
	ValueBar,
	[SimonControlName("simonValueList")]
	ValueList,
	[SimonControlName("simonVerticalSlider")]
	VerticalSlider,
	/// <summary>
	/// ZoomBox maps to simonZoom.
	/// </summary>
	[SimonControlName("simonZoom")]
	ZoomBox
}
