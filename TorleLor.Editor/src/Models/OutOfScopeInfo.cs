/*
 * Immutable value with one flag for each side (left, top, right and bottom), each fixed at
 * construction.
 */
using System.Windows;

namespace TorleLor.Editor.Models;

public readonly struct OutOfScopeInfo(bool left, bool top, bool right, bool bottom)
{
    public readonly bool Left { get; } = left;
    public readonly bool Top { get; } = top;
    public readonly bool Right { get; } = right;
    public readonly bool Bottom { get; } = bottom;
}
