/*
 * Integer grid position paired with its raster size; Origin is 0,0 at size 25.
 */
using SiMon_Classes;

namespace TorleLor.Editor.Models
{
    public record struct GridCoordinate(int XCoordinate, int YCoordinate, int RasterSize)
    {
        public static GridCoordinate Origin { get; } = new GridCoordinate(0, 0, 25);
    }
}
