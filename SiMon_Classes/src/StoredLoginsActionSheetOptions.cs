/*
 * Lists the options of the stored-logins action sheet, each with a Description text.
 */
using System.ComponentModel;

namespace SiMon_Classes;

public enum StoredLoginsActionSheetOptions
{
	[Description("None")]
	None,
	[Description("Cancel")]
	Cancel,
	[Description("ProfileAddFromFile")]
	ProfileAddFromFile,
	/// <summary>
	/// The description reads ProfileCreateManually, not the member name ProfileAddManually.
	/// </summary>
	[Description("ProfileCreateManually")]
	ProfileAddManually,
	[Description("GroupAddManually")]
	GroupAddManually,
	[Description("ChangeStartupProfile")]
	ChangeStartupProfile,
	[Description("AddNewPushSubscription")]
	AddNewPushSubscription,
	[Description("OpenPushHandlingOverview")]
	OpenPushHandlingOverview
}
