/*
 * Part of the common WPF control library, written from what its callers use. The axis along which
 * a snap moves a point: Vertical changes Y (onto a horizontal guide), Horizontal changes X (onto a
 * vertical guide), Both moves it onto the guide's point.
 */
namespace SiMon_CommonControls.WPF.Models;

public enum SnappingDirection
{
	None,
	Horizontal,
	Vertical,
	Both
}
