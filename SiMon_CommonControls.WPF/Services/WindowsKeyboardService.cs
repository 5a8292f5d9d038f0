/*
 * Part of the common WPF control library, written from what its callers use. Answers the keyboard
 * queries of the view models from the WPF keyboard state; left and right modifier keys count
 * alike.
 */
using System.Windows.Input;
using SiMon_Common.Interfaces.Services;

namespace SiMon_CommonControls.WPF.Services;

public class WindowsKeyboardService : IKeyboardService
{
	public bool AltPressed() => Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

	public bool ShiftPressed() => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

	public bool CtrlPressed() => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

	public bool EscPressed() => Keyboard.IsKeyDown(Key.Escape);
}
