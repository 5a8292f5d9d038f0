/*
 * Holds an editor scroll position together with its zoom factor.
 */
using System.Drawing;

namespace TorleLor.Editor.Models
{
    public struct EditorWorkspacePosition
    {
        public Point EditorPosition { get; set; }
        public double Zoom { get; set; }
    }
}
