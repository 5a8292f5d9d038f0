/*
 * Handles property changes and one routed event for the editor workspace, keeping flyouts, layer
 * visuals, the path-finding raster and editor lines in step with the current state. Hiding the
 * item flyout clears its content. While the structure builder view is active, any attempt to open
 * either flyout is turned back to closed. Mode changes send a flyout-margin message, and path mode
 * changes swap the search raster before the lines are redrawn. A closed editor line is unbound,
 * detached and removed, and then the pending edit state is reset.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using System.Text.Json;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Classes;
using SiMon_Common;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
    {


        async partial void OnShowItemFlyoutChanged(bool value)
        {
            // Opening needs no work here; only hiding the flyout clears its content.
            if (value is true)
                return;

            await ClearItemFlyout();
        }

        partial void OnShowItemFlyoutChanged(bool oldValue, bool newValue)
        {
            // Setting the property back to false goes through the generated setter again, so the
            // single-value handler runs with false and clears the flyout.
            if (newValue is true && CurrentMode == CurrentEditorMode.StructureBuilderView)
                ShowItemFlyout = false;
        }

        partial void OnShowWorkspaceSettingsFlyoutChanged(bool oldValue, bool newValue)
        {
            // The workspace settings flyout is blocked in the structure builder view in the same
            // way.
            if (newValue is true && CurrentMode == CurrentEditorMode.StructureBuilderView)
                ShowWorkspaceSettingsFlyout = false;
        }



        partial void OnSelectedPageLayerChanged(EditorPageLayer? oldValue, EditorPageLayer? newValue)
        {
            // The new layer is passed on as is, and it may be null.
            UpdateLayerVisuals(newValue);
        }





        // DataKonfig flow control helper
        private List<(string? Key, string? Value)> KonfigNamesToImport = [];

        partial void OnCurrentModeChanged(CurrentEditorMode value)
        {
            var messenger = ControlMessenger;

            // Without a messenger no margin update is sent, so the flyouts keep their current
            // offset.
            if (messenger == null)
                return;

            var hasTwoEditorBars = CurrentEditorModeExtensions.HasSecondEditorBar(value);

            // Listeners are told whether the new mode shows a second editor bar, so they can move
            // the flyouts clear of it.
            messenger.Send(new ChangeFlyoutMarginMessage(this, hasTwoEditorBars));
        }

        async partial void OnPathModeChanged(PathMode value)
        {
            switch (value)
            {
                // Leaving path mode drops the raster, so no stale grid stays on screen.
                case PathMode.None:
                    {
                        RemovePathFindingRaster();
                    }
                    break;
                case PathMode.Creating:
                case PathMode.Editing:
                    // Both creating and editing rebuild the grid from the current layout.
                    var raster = GetSearchGrid(false, false);
                    ReplacePathFindingRaster(raster);
                    break;
                default:
                    break;
            }

            // The lines are redrawn after every path mode change, including unlisted modes.
            await ReplaceLines();
        }

        private async void OnEditorLineClosed(object sender, RoutedEventArgs e)
        {
            if (sender is StraightSegmentedEditorLine segmentedLine)
            {
                // The smart-lines binding is cleared before removal so the closed line no longer
                // follows the workspace setting.
                BindingOperations.ClearBinding(segmentedLine, StraightSegmentedEditorLine.UseSmartLinesProperty);
            }

            if (sender is EditorLine line)
            {
                // The handler is detached before removal so this line cannot raise it a second
                // time.
                line.Close -= OnEditorLineClosed;

                RemoveConnection(line, true, true);

                // After the line is gone, the selected items, IO selection, selected line and
                // flyout are all reset, so no half-finished edit refers to the removed connection.
                await ResetActionStatus(true, clearIOSelection: true, clearSelectedLine: true, clearFlyout: true);
            }
        }
    }
}
