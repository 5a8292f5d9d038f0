namespace TorleLor.Shared.Exceptions;

/// <summary>
/// Resembles error details used to describe error responses
/// </summary>
public class ErrorDetails
{
    /// <summary>
    /// Http status code
    /// </summary>
    public required int StatusCode { get; set; }
    
    /// <summary>
    /// Error message
    /// </summary>
    public required string Message { get; set; }
}
