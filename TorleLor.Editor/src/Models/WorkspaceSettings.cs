/*
 * Mutable workspace settings covering dimension size and mode, the tooltip, snapping and
 * smart-line switches, and the path mode, all left at type defaults until set.
 */
using TorleLor.Editor.Enums;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Models
{
    public class WorkspaceSettings
    {
        public double DimensionWidth { get; set; }

        public double DimensionHeight { get; set; }

        public WorkspaceDimensionMode DimensionMode { get; set; }

        public bool AlwaysDisplayToolTipForLongDataKonfigSNames { get; set; }

        public bool EnableSnapping { get; set; }

        public bool UseSmartLines { get; set; }

        public PathMode PathMode { get; set; }
    }
}
