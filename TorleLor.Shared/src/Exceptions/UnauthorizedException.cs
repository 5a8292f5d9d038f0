namespace TorleLor.Shared.Exceptions;

/// <summary>
/// Resembles an unauthorized request
/// </summary>
public class UnauthorizedException(string? message) : Exception(message);
