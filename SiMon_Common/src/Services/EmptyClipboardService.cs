/*
 * Satisfies IClipboardService with a copy that discards the text.
 */
using SiMon_Common.Interfaces.Services;

namespace SiMon_Common.Services
{
    public class EmptyClipboardService : IClipboardService
    {
        public void CopyToClipboard(string text)
        {
            
        }
    }
}
