/*
 * Concrete editor line whose XAML draws MainPath in LineStrokeColor and binds its menu and
 * deactivated-macro indicator to the base class state. Geometry is computed elsewhere and pushed
 * in through the two update methods, which also clear NeedsToBeUpdated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;
using TorleLor.Editor.Interfaces;
using SiMon_CommonControls.WPF.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Editor.Pathfinding;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Controls.Lines
{
    /// <summary>
    /// Interaction logic for PathFindingEditorLine.xaml
    /// </summary>
    public partial class PathFindingEditorLine : EditorLine
    {
        /// <summary>
        /// Exposes the XAML element MainPath to callers as a read-only property.
        /// </summary>
        public Path Path
        {
            get => MainPath;
        }


        public PathFindingEditorLine()
        {
            InitializeComponent();
        }
        

        #region "Appearance"
        [ObservableProperty]
        private bool _NeedsToBeUpdated;

        [ObservableProperty]
        private PathFindingAlgorithm _Algorithm;


        /// <summary>
        /// Replaces the drawn geometry and then resets NeedsToBeUpdated, so observers see false
        /// only after MainPath holds the new data.
        /// </summary>
        public void UpdateLineGeometry(PathGeometry geometry)
        {
            MainPath.Data = geometry;

            NeedsToBeUpdated = false;
        }


        /// <summary>
        /// Assigns the geometry and resets NeedsToBeUpdated in the same order as
        /// UpdateLineGeometry.
        /// </summary>
        public void UpdateLineCoordinates(System.Windows.Point startPoint, System.Windows.Point endPoint, PathGeometry geometry)
        {
            MainPath.Data = geometry;

            NeedsToBeUpdated = false;
        }
        #endregion




        /// <summary>
        /// All three hit-test overrides return false for any point, circle or rectangle.
        /// </summary>
        public override bool IsHitByPoint(System.Windows.Point hitTestPoint)
        {
            return false;
        }

        public override bool IsHitByCircle(CircleCollider collisionItem)
        {
            return false;
        }

        public override bool IsHitByRect(System.Windows.Rect collisionItem)
        {
            return false;
        }
    }
}
