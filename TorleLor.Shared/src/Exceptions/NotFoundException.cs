namespace TorleLor.Shared.Exceptions;

/// <summary>
/// Resembles a not found exception
/// </summary>
public class NotFoundException(string message) : Exception(message);

/// <summary>
/// Resembles a not found exception for a generic type
/// </summary>
/// <typeparam name="T"></typeparam>
public class NotFoundException<T> : NotFoundException
{
    /// <summary>
    /// Generates a not found exception without an identifier
    /// </summary>
    public NotFoundException() : base($"Item of type {typeof(T).Name} was not found")
    { }

    /// <summary>
    /// Generates a not found exception using an int as an identifier
    /// </summary>
    public NotFoundException(int identifier) : base($"Item of type {typeof(T).Name} with identifier '{identifier}' was not found")
    { }

    /// <summary>
    /// Generates a not found exception using an <see cref="Guid"/> as an identifier
    /// </summary>
    public NotFoundException(Guid identifier) : base($"Item of type {typeof(T).Name} with identifier '{identifier}' was not found")
    { }

    /// <summary>
    /// Generates a not found exception using a string as an identifier
    /// </summary>
    public NotFoundException(string identifier) : base($"Item of type {typeof(T).Name} with identifier '{identifier}' was not found")
    { }
}
