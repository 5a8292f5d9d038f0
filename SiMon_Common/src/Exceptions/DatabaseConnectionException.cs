namespace SiMon_Common.Exceptions;

/// <summary>
/// Thrown when a database is used without an open connection.
/// </summary>
public class DatabaseConnectionException(string message) : Exception(message);
