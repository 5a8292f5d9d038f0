namespace TorleLor.Shared.DTO;

/// <summary>
///     Data object for users signing in
/// </summary>
public class UserSignInDto
{
    #region Properties

    /// <summary>
    /// Both are required, so an object initializer that omits either one does not compile.
    /// </summary>
    public required string UserName { get; init; }
    public required string Password { get; init; }

    #endregion
}
