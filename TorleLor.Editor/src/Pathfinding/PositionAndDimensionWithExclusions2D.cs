/*
 * Pairs a 2D area with optional excluded sub-areas; Exclusions defaults to null, not an empty
 * list.
 */
using System.Diagnostics;

namespace TorleLor.Editor.Pathfinding;

[DebuggerDisplay("(Pos: {Space.Position.X}/{Space.Position.Y}, Dim: {Space.Dimension.X}/{Space.Dimension.Y})")]
public record PositionAndDimensionWithExclusions2D(PositionAndDimension2D Space, List<PositionAndDimension2D>? Exclusions = null);
