/*
 * Part of the common WPF control library, written from what its callers use. Reads a margin as
 * the position of an element's top-left corner, as elements placed by their margin are.
 */
using System.Windows;

namespace SiMon_CommonControls.WPF.Extensions;

public static class ThicknessExtensions
{
	/// <summary>
	/// Left and Top become X and Y; Right and Bottom are not used.
	/// </summary>
	public static Point ToPoint(this Thickness thickness) => new(thickness.Left, thickness.Top);
}
