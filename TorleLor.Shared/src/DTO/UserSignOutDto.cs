namespace TorleLor.Shared.DTO;

/// <summary>
///     Data object for users signing out
/// </summary>
public class UserSignOutDto
{
    #region Properties

    /// <summary>
    /// Required at construction and init-only, so the name cannot change afterwards.
    /// </summary>
    public required string UserName { get; init; }

    #endregion
}
