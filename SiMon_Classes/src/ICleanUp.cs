namespace SiMon_Classes;

public interface ICleanUp
{
    void CleanUp();
}

/// <summary>
/// Offers a deep clone method to implementing classes.
/// </summary>
/// <typeparam name="T">The type of the object.</typeparam>
public interface ICloneable<T> : ICloneable
{
    /// <summary>
    /// Returns a deep clone of the object.
    /// </summary>
    /// <returns>A new 'deep clone' object.</returns>
    T DeepClone();
}
