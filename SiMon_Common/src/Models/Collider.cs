/*
 * Abstract observable base for objects that expose a read-only 2D position and carry an arbitrary
 * attached tag.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Models;

public abstract class Collider : ObservableObject
{
    public object? Tag { get; set; }

    public abstract double PositionX { get; }
    public abstract double PositionY { get; }
}
