/*
 * Builds the pathfinding settings from the current algorithm, decides from PathMode whether
 * pathfinding applies, and swaps the canvas drawn from a SearchGrid inside _PathFindingRasterGrid.
 * Replacing always clears the grid first, so at most one raster canvas is added per call, and
 * clearing also sets ShowPathFindingRaster to false.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;

using CommunityToolkit.Mvvm.Messaging;

using SiMon_Classes;

using SiMon_CommonControls.WPF.Models;

using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Pathfinding;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Controls;
/// <summary>
/// This partial class of EditorWorkspace handles the path finding settings
/// and the path finding raster overlay.
/// </summary>
public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    private Pathfinding.PathFindingSettings GetPathFindingSettings()
    {
        var algorithm = GetCurrentPathfindingAlgorithm();

        // CompressPath is fixed to true here; only the algorithm changes between calls.
        var result = new Pathfinding.PathFindingSettings()
        {
            Algorithm = algorithm,
            CompressPath = true
        };

        return result;
    }

    private bool IsPathFindingActive()
    {
        // Only BagOfNodes and NoObstacles count as active; every other PathMode value, including
        // ones added later, falls to false.
        return PathMode switch
        {
            PathMode.BagOfNodes => true,
            PathMode.NoObstacles => true,
            _ => false
        };
    }

    private void ReplacePathFindingRaster(SearchGrid searchGrid)
    {
        // Clearing first keeps old canvases from piling up; note it also leaves
        // ShowPathFindingRaster false after a replace.
        RemovePathFindingRaster();

        var rasterCanvas = SearchGridBuilder.DrawPathFindingRaster(searchGrid, 3);
        // With the null-conditional, the canvas is built but silently dropped when
        // _PathFindingRasterGrid is null.
        _PathFindingRasterGrid?.Children.Add(rasterCanvas);
    }

    private void RemovePathFindingRaster()
    {
        _PathFindingRasterGrid?.Children.Clear();
        ShowPathFindingRaster = false;
    }
}
