using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// CoordinateModel class represents a 2D coordinate model with X and Y coordinates.
    /// </summary>
    public class CoordinateModel
    {
        /// <summary>
        /// Integer key, unlike the Guid keys of the items that own a coordinate.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Gets or sets the X coordinate of the point.
        /// </summary>
        public double CoordinateX { get; set; }
        /// <summary>
        /// Gets or sets the Y coordinate of the point.
        /// </summary>
        public double CoordinateY { get; set; }


        /// <summary>
        /// A coordinate may belong to a connection, an annotation, a macro or a DataKonfig item, so
        /// every owner link is nullable; two separate connection keys exist, and ConnectionItem is
        /// not tied to either one here.
        /// </summary>
        public ConnectionItemDataModel? ConnectionItem { get; set; }
        public Guid? ConnectionItemID1 { get; set; }
        public Guid? ConnectionItemID2 { get; set; }
        public AnnotationItemDataModel? AnnotationItem { get; set; }
        public Guid? AnnotationItemID { get; set; }
        public MacroItemDataModel? MacroItem { get; set; }
        public Guid? MacroItemID { get; set; }
        public DataKonfigItemDataModel? DataKonfigItem { get; set; }
        public Guid? DataKonfigItemID { get; set; }
    }
}
