/*
 * Says whether a size is computed automatically or set to a fixed value.
 */
namespace SiMon_Classes;

public enum SizeType
{
	Auto,
	Fixed
}
