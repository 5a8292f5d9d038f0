/*
 * Gives the current mouse interaction mode; None (0) means no handling is active.
 */
namespace SiMon_Classes;

public enum MouseHandlingMode
{
	None,
	Panning,
	Zooming,
	DragZooming,
}
