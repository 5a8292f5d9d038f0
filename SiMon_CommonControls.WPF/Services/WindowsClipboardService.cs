/*
 * Part of the common WPF control library, written from what its callers use. Puts text on the
 * Windows clipboard.
 */
using System.Windows;
using SiMon_Common.Interfaces.Services;

namespace SiMon_CommonControls.WPF.Services;

public class WindowsClipboardService : IClipboardService
{
	public void CopyToClipboard(string text)
	{
		// Clipboard.SetText refuses null.
		Clipboard.SetText(text ?? string.Empty);
	}
}
