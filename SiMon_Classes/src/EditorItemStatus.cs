/*
 * Lists the visual and editing states an editor item can be in.
 */
namespace SiMon_Classes;

public enum EditorItemStatus
{
	Idle,
	Hovered,
	Selected,
	Good,
	Changed,
	Plain,
	NextPlacement,
	Origin,
	Workspace
}
