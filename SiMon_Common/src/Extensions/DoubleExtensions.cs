namespace SiMon_Common.Extensions;

public static class DoubleExtensions
{
    /// <summary>
    /// Compares against zero without using == on doubles; NaN is not zero.
    /// </summary>
    public static bool IsZero(this double value) => Math.Abs(value) < double.Epsilon;
}
