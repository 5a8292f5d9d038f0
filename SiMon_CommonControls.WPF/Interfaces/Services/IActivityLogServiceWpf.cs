/*
 * Part of the common WPF control library, written from what its callers use. The activity log of
 * the WPF client: an IActivityLogService whose entries are kept for views to show, changed on the
 * UI thread.
 */
using SiMon_Common.Interfaces.Services;

namespace SiMon_CommonControls.WPF.Interfaces.Services;

public interface IActivityLogServiceWpf : IActivityLogService
{
}
