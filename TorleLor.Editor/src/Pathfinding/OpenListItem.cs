/*
 * An open-set entry that pairs a cell with the estimated total cost it was queued under.
 */
namespace TorleLor.Editor.Pathfinding;

public record OpenListItem(double Estimation, Coordinate2D Coordinate);
