/*
 * Holds the workspace's bindable state: the grids it hosts, its cache and flyout controls,
 * visibility flags, search options, page layers, editing mode and action, and its size, scale and
 * offset. Every property here is a partial property marked [ObservableProperty], so the
 * CommunityToolkit.Mvvm source generator writes its body. That body stores the value, raises
 * property-change notifications when it is set, and offers partial On...Changing and On...Changed
 * hooks that other parts of the class can fill in.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MahApps.Metro.Controls;
using PrinoMex_Classes;
using TorleLor.Editor.Annotatables.Base;
using TorleLor.Editor.Commands;
using TorleLor.Editor.Controls.Annotation.Editable;
using TorleLor.Editor.Controls.Annotation.Editable.Interfaces;
using TorleLor.Editor.Controls.Annotation.Editable.Models.DiagramItems.Base;
using TorleLor.Editor.Controls.Annotation.Editable.Models.DiagramItems.Components.Items;
using TorleLor.Editor.Controls.Annotation.Editable.Models.DiagramItems.Links;
using TorleLor.Editor.Controls.Annotation.Editable.Models.DiagramItems.Links.Routing.Core;
using TorleLor.Editor.Controls.Annotation.Editable.Models.DiagramItems.Links.Routing.Core.Interfaces;
using TorleLor.Editor.Controls.Annotation.Editable.Views;
using TorleLor.Editor.Controls.Annotation.Editable.Views.LinkEndViews;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Information;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;
using Application = System.Windows.Application;
using Colors = System.Windows.Media.Colors;
using DragEventArgs = System.Windows.DragEventArgs;
using File = System.IO.File;
using FileInfo = System.IO.FileInfo;
using Grid = System.Windows.Controls.Grid;
using Point = System.Windows.Point;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
    {
        /// <summary>
        /// The grids start as null behind default!, since the ! only silences nullable warnings, so
        /// reading one before it is assigned yields null.
        /// </summary>
        [ObservableProperty] public partial Grid ContentGrid { get; set; } = default!;
        [ObservableProperty] public partial Grid AnnotationGrid { get; set; } = default!;
        [ObservableProperty] public partial Grid LineContainer { get; set; } = default!;
        [ObservableProperty] public partial Grid PreviewContainer { get; set; } = default!;
        [ObservableProperty] public partial Grid SelectionGrid { get; set; } = default!;
        [ObservableProperty] public partial Grid EraserContainerGrid { get; set; } = default!;
        [ObservableProperty] public partial Grid SelectionBorderContainer { get; set; } = default!;

        /// <summary>
        /// Like the grids, these controls hold null until something assigns them.
        /// </summary>
        [ObservableProperty] public partial EditorItemCacheControl CacheControl { get; set; } = default!;
        [ObservableProperty] public partial EditorItemSettingsBase FlyoutControl { get; set; } = default!;
        [ObservableProperty] public partial EditorItemBase WorkspaceSettingsFlyoutControl { get; set; } = default!;

        /// <summary>
        /// Every visibility and search flag starts false, and setting one raises a change
        /// notification that bound views can react to.
        /// </summary>
        [ObservableProperty] public partial bool ShowCacheControl { get; set; } = false;
        [ObservableProperty] public partial bool ShowItemFlyout { get; set; } = false;
        [ObservableProperty] public partial bool ShowLayerFlyout { get; set; } = false;
        [ObservableProperty] public partial bool ShowSearchFlyout { get; set; } = false;
        [ObservableProperty] public partial bool ShowWorkspaceSettingsFlyout { get; set; } = false;
        [ObservableProperty] public partial bool ShowSelectionBorder { get; set; } = false;
        [ObservableProperty] public partial bool ShowSnappingPreview { get; set; } = false;
        [ObservableProperty] public partial bool ShowRasterGridLines { get; set; } = false;
        [ObservableProperty] public partial bool ShowModeAndSettingsBar { get; set; } = false;
        [ObservableProperty] public partial bool IsSearchActive { get; set; } = false;
        /// <summary>
        /// SearchString starts as null, not as an empty string, so code that reads it before a
        /// search is entered must allow for null.
        /// </summary>
        [ObservableProperty] public partial string SearchString { get; set; } = default!;
        [ObservableProperty] public partial SearchType SearchType { get; set; } = SearchType.Contains;
        /// <summary>
        /// With no initializer this takes the bool default, so it starts false like the flags
        /// above.
        /// </summary>
        [ObservableProperty] public partial bool SearchAllPages { get; set; }

        /// <summary>
        /// Layers is null until assigned. Replacing the whole collection raises this property's
        /// notification, while adding or removing layers raises only the collection's own
        /// CollectionChanged event.
        /// </summary>
        [ObservableProperty] public partial ObservableCollection<EditorPageLayer> Layers { get; set; } = default!;
        [ObservableProperty] public partial EditorPageLayer SelectedPageLayer { get; set; } = default!;

        /// <summary>
        /// The workspace settings view starts on the layers setting.
        /// </summary>
        [ObservableProperty] public partial WorkspaceSetting CurrentWorkspaceSetting { get; set; } =
            WorkspaceSetting.Layers;

        /// <summary>
        /// Editing starts in Operate mode with Deselect as the current action.
        /// </summary>
        [ObservableProperty] public partial CurrentEditorMode CurrentMode { get; set; } = CurrentEditorMode.Operate;

        [ObservableProperty] public partial CurrentEditorAction CurrentAction { get; set; } =
            CurrentEditorAction.Deselect;

        /// <summary>
        /// Workspace and content sizes start at 0 until they are set.
        /// </summary>
        [ObservableProperty] public partial double WorkspaceHeight { get; set; }
        [ObservableProperty] public partial double WorkspaceWidth { get; set; }

        [ObservableProperty] public partial double ContentWidth { get; set; }
        [ObservableProperty] public partial double ContentHeight { get; set; }
        /// <summary>
        /// ContentScale starts at 1 rather than the double default of 0, while ContentOffsetX below
        /// starts at 0.
        /// </summary>
        [ObservableProperty] public partial double ContentScale { get; set; } = 1;
        [ObservableProperty] public partial double ContentOffsetX { get; set; }
    }
}
