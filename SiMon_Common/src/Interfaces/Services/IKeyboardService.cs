/*
 * Queries whether Alt, Shift, Ctrl or Escape is pressed.
 */
namespace SiMon_Common.Interfaces.Services;

public interface IKeyboardService
{
	bool AltPressed();
	bool ShiftPressed();
	bool CtrlPressed();
	bool EscPressed();
}
