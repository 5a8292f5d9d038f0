/*
 * Part of the common WPF control library, written from what its callers use. Tells whether a
 * modifier key is held at this moment, left or right alike, from the keyboard's current modifier
 * state.
 */
using System.Windows.Input;

namespace SiMon_CommonControls.WPF.Business;

public static class HotkeyHelper
{
	public static bool CtrlPressed() => (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

	public static bool ShiftPressed() => (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

	public static bool AltPressed() => (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
}
