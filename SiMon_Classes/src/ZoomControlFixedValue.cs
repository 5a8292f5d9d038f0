/*
 * Lists the preset zoom steps: half, none, two times and four times.
 */
namespace SiMon_Classes;

public enum ZoomControlFixedValue
{
	HalfZoom,
	NoZoom,
	TwoTimes,
	FourTimes
}
