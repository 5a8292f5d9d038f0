/*
 * Collects the identifier strings for the macro editor's confirmation dialogs, along with the
 * default hide flags for those dialogs. Every member is const, so callers compile the values in
 * and must be rebuilt when a value changes.
 */
namespace TorleLor.Editor;

public static class EditorDefaults
{
    /// <summary>
    /// This string is a key name for the hide-confirmation option, not a dialog id.
    /// </summary>
    public const string HideConfirmationWhenDeletingMacroEditorItem = "HideConfirmationWhenDeleting";
    public const string MacroEditorClearAllELementsOnCurrentPageDialogID = "macroeditor_clear_all_elements_on_current_page";
    public const string MacroEditorItemDeletionDialogID = "macroeditor_remove_items_and_connections_confirmation";
    public const string MacroEditorAllConnectionsDeletionDialogID = "macroeditor_remove_all_connections_confirmation";
    public const string MacroEditorConnectionDeletionDialogID = "macroeditor_remove_existing_connection";
    public const string MacroEditorSaveUnsavedPagePropertiesDialogID = "macroeditor_save_unsaved_page_properties";
    public const string MacroEditorMacroOccurenceMoreDetailDialogID = "macroeditor_show_more_details_about_macro_occurences";
    
    /// <summary>
    /// Each default is false, which means these confirmations are shown unless something else sets
    /// the flag.
    /// </summary>
    public const bool HideMacroEditorItemDeletionConfirmation = false;
    public const bool HideMacroEditorAllConnectionsDeletionConfirmation = false;
    public const bool HideMacroEditorConnectionDeletionConfirmation = false;
    public const bool HideMacroEditorSaveUnsavedPagePropertiesConfirmation = false;
    public const bool HideMacroEditorMacroOccurenceMoreDetailConfirmation = false;
}
