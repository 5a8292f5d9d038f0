/*
 * Holds one grid cell's search record: the cost so far, the estimate to the destination, and the
 * predecessor used to rebuild the path.
 */
namespace TorleLor.Editor.Pathfinding;

public class Cell
{
    public double TotalMovementCost
    {
        get
        {
            // Returning double.MaxValue when either part is unset keeps the sum from overflowing
            // to infinity, which IsMaxValue would not match.
            if (MovementCost.IsMaxValue())
                return double.MaxValue;
            if (EstimatedMovementCost.IsMaxValue())
                return double.MaxValue;

            return MovementCost + EstimatedMovementCost;
        }
    }

    public double MovementCost { get; set; } = 0;
    public double EstimatedMovementCost { get; set; } = 0;
    public Coordinate2D Predecessor { get; } = new Coordinate2D(0, 0);
}
