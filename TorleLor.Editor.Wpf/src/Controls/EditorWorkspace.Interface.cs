/*
 * Implements the IEditorWorkspace members that are backed by dependency properties: dialog
 * service, page service and the debug menu flag, plus the eraser diameter bounds. The
 * ShowDebugMenus change callback forwards dependency property changes to OnPropertyChanged, and
 * SetCacheProperties copies the macro, data configuration and connection counts of a cache into
 * the workspace's count properties.
 */
using System.Windows;

using CommunityToolkit.Mvvm.Messaging;

using SiMon_Classes;


using SiMon_Common.Interfaces.Services;

using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Controls;

/// <summary>
/// This is a base of the EditorWorkspace, it is devided in several partial classes.
/// </summary>
public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    public bool IsGlobalWorkspace { get; set; }

    public double EraserDiameterMin => _EraserDiameterMin;
    /// <summary>
    /// The upper eraser bound is a fixed 100, while the lower bound comes from _EraserDiameterMin.
    /// </summary>
    public double EraserDiameterMax => 100;

    #region IEditorWorkspace
    public IBasicDialogService DialogService
    {
        get => (IBasicDialogService)GetValue(DialogServiceProperty);
        set => SetValue(DialogServiceProperty, value);
    }

    public IPageService PageService
    {
        get => (IPageService)GetValue(PageServiceProperty);
        set => SetValue(PageServiceProperty, value);
    }

    public bool ShowDebugMenus
    {
        get => (bool)GetValue(ShowDebugMenusProperty);
        set => SetValue(ShowDebugMenusProperty, value);
    }

    /// <summary>
    /// Change callback for ShowDebugMenusProperty; it raises a normal property change notification
    /// so listeners that watch OnPropertyChanged also see values set through the dependency
    /// property system.
    /// </summary>
    private static void ShowDebugMenusPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is EditorWorkspace workspace)
        {
            workspace.OnPropertyChanged(nameof(workspace.ShowDebugMenus));
        }
    }
    #endregion

    private void SetCacheProperties(Editor.Models.EditorItemCache cache)
    {
        // A null cache returns early, so MacrosInCache, DataKonfigsInCache and ConnectionsInCache
        // keep their previous values.
        if (cache is null) return;

        MacrosInCache = cache.MacroData.Count;
        DataKonfigsInCache = cache.DataKonfigData.Count;
        ConnectionsInCache = cache.ConnectionData.Count;
    }
}
