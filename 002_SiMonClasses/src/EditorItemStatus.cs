namespace SiMon_Classes;

public enum EditorItemStatus
{
	Idle,
	Hovered,
	Selected
}
