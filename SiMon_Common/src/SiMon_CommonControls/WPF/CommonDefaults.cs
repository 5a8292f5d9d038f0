/*
 * Default values for client settings: timeouts, the length of the login history, the profile bag
 * name, localisation, the router connection and dialog animations. Each dialog ID is paired with
 * the default for hiding that dialog's confirmation.
 */
using SiMon_Classes;
using SiMon_Common.Utility;

namespace SiMon_CommonControls.WPF;

public static class CommonDefaults
{
	public const int TimeoutLoginAttempt = 10;
	public const int TimeoutFetchingInitData = 60;
	public const int ShowLastXLogins = 5;
	public const string DefaultProfileBagName = "Default";
	public const LocalisationType Localisation= LocalisationType.German;
	public const bool ForceRouterConnection = false;
	public const bool ShowDialogAnimations = false;

	public const string MetaGenEntryDeletionDialogID =
		"metagen_remove_entries_confirmation";
	public const bool HideMetaGenDeletionConfirmation = false;

	public const string ReloadHostConfirmationDialogID =
		"reload_host_confirmation";
	public const bool HideReloadHostConfirmation = false;
}
