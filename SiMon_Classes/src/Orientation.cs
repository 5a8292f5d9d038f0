namespace SiMon_Classes;

/// <summary>
/// Defines the orienation of an item.
/// <para>Contains additional reversed values for specialised control usage.</para>
/// </summary>
public enum Orientation
{
	Horizontal,
	Vertical,
	HorizontalReversed,
	VerticalReversed,
}
