/*
 * Part of the common WPF control library, written from what its callers use. The dialog colour of
 * WPF: a DialogColor holding a System.Windows.Media.Color, handed to the dialog service as the
 * preselected colour and given back by it as the chosen one.
 */
using SiMon_Common.Models;

namespace SiMon_CommonControls.WPF.Color;

public class WindowsDialogColor : DialogColor
{
	public WindowsDialogColor(System.Windows.Media.Color color) : base(color)
	{
	}

	public System.Windows.Media.Color GetColor() => (System.Windows.Media.Color)Color;
}
