/*
 * Lists the kinds of application setting. Unknown is value zero and is the default.
 */
namespace TorleLor.Client.Library.Enums
{
    public enum AppSettingType
    {
        Unknown,

        ShowInfoTiles,
        HelpLocation,

        ApiIp,
        ApiPort,

        HideConfirmationWhenDeleting,
        HideShowMoreDetails,
        HideSaveUnsavedItems,
    }
}
