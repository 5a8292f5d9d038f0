/*
 * A rectangle given by its position plus its width and height, shown compactly in the debugger.
 */
using System.Diagnostics;

namespace TorleLor.Editor.Pathfinding;

[DebuggerDisplay("(Pos: {Position.X}/{Position.Y}, Dim: {Dimension.X}/{Dimension.Y})")]
public record PositionAndDimension2D(
    Coordinate2D Position,
    Dimension2D Dimension);
