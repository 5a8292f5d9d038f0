/*
 * Named typing speeds, ordered from slowest to fastest, valued zero to five.
 */
namespace SiMon_Common.Utility;

public enum HumanTypingSpeed
{
	Slow,

	Medium,

	Fast,

	ExtraFast,
	
	AlmostInstant,

	HyperDriveSpeed
}
