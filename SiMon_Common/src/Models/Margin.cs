/*
 * Four-sided thickness value whose equality compares each side through
 * modDoubleExtensions.Equals3DigitPrecision rather than exact double equality.
 */
using SiMon_Classes;
using System;

namespace SiMon_Common.Models;

public struct Margin : IEquatable<Margin>
{
    public double Top { get; set; }
    public double Bottom { get; set; }
    public double Left { get; set; }
    public double Right { get; set; }

    public Margin(double uniform = 0) : this(uniform, uniform, uniform, uniform) { }

    /// <summary>
    /// The first value goes to left and right, the second to top and bottom; for example, (5, 2)
    /// gives left 5, top 2, right 5, bottom 2.
    /// </summary>
    public Margin(double leftRight, double topBottom) : this(leftRight, topBottom, leftRight, topBottom) { }

    public Margin(double left, double top, double right, double bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    /// <summary>
    /// Shared comparer used for every side, so the operators and both Equals overloads follow one
    /// rule.
    /// </summary>
    private static Func<double, double, bool> AreEqual { get; } =
        new Func<double, double, bool>((d1, d2) => modDoubleExtensions.Equals3DigitPrecision(d1, d2));

    public static bool operator ==(Margin m1, Margin m2)
    {
        return AreEqual(m1.Bottom, m2.Bottom) &&
               AreEqual(m1.Left, m2.Left) &&
               AreEqual(m1.Right, m2.Right) &&
               AreEqual(m1.Top, m2.Top);
    }

    public static bool operator !=(Margin m1, Margin m2)
    {
        // Defined as the negation of ==, so the two operators can never disagree.
        return m1 == m2 == false;
    }

    public override readonly bool Equals(object? obj)
    {
        // Null or a non-Margin object is never equal; a boxed Margin is unboxed and compared side
        // by side.
        return (obj is Margin) && (this == (Margin)obj);
    }

    public readonly bool Equals(Margin other)
        => this == other;

    /// <summary>
    /// Returns one shared value for all margins, so margins equal under the 3-digit rule always hash alike.
    /// </summary>
    public override readonly int GetHashCode()
        => 0;

    public override string ToString()
    {
        // The order is left, top, right, bottom, which differs from the property declaration
        // order.
        return $"({Left}, {Top}, {Right}, {Bottom})";
    }
}
