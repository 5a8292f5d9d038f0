/*
 * Base theme variant: Dark (0) or Light.
 */
namespace SiMon_Classes;

public enum ThemeBase
{
	Dark,
	Light
}
