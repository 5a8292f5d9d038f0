/*
 * Shared base for item settings panels. Derived members call SetUnsaved, which records the calling
 * member's name in a set and raises the observable HasUnsavedChanges flag. The protected helpers
 * raise the save, toast and close events for subscribers, and IsItemCurrentlyDisplayed checks a
 * given item against the one held in _Item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Controls.Base;

public partial class EditorItemSettingsBase : EditorItemBase, ISettingsFlyout, ISavable, ICleanUp
{
    public event SettingsFlyoutSaveEventHandler? ItemSaved;
    public event EventHandler<string>? ToastMessage;
    public event EventHandler? CloseRequest;

    protected EditorItemBase? _Item;
    protected readonly HashSet<string> _UnsavedProperties = new();

    [ObservableProperty]
    private bool _HasUnsavedChanges;

    protected void OnItemSaved(EditorItemBase item, List<string>? savedProperies = null)
    {
        ItemSaved?.Invoke(this, new SettingsFlyoutSaveEventArgs(item, savedProperies));
    }

    protected void RaiseToastMessage(string message)
    {
        ToastMessage?.Invoke(this, message);
    }

    protected void RaiseCloseRequest()
    {
        CloseRequest?.Invoke(this, EventArgs.Empty);
    }

    public virtual void CleanUp()
    {
    }

    public bool IsItemCurrentlyDisplayed(IEditorItem item)
    {
        // Gives false when no item is held or the given item is not an EditorItemBase.
        return item is EditorItemBase e && _Item?.Equals(e) == true;
    }

    /// <summary>
    /// CallerMemberName fills in the caller's name, and the set keeps each name only once however
    /// often it changes.
    /// </summary>
    protected void SetUnsaved([CallerMemberName] string? propertyName = null)
    {
        if (propertyName != null)
        {
            _UnsavedProperties.Add(propertyName);
        }

        HasUnsavedChanges = true;
    }
}
