/*
 * A dialog view model that can navigate back, optionally passing a payload.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.ViewModels;

public interface IModalDialogViewModel : IDialogViewModel
{
	void NavigateBack(object payload = null);
}
