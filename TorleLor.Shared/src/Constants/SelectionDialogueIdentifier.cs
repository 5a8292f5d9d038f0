namespace TorleLor.Shared.Constants;

/// <summary>
///     Constants to identify calls to the SelectionDialogue
/// </summary>
public static class SelectionDialogueIdentifier
{
    #region General

    /// <summary>
    /// The key that marks a SelectionDialogue call as a data source choice, matched by exact string
    /// value.
    /// </summary>
    public const string DataSource = "DataSource";

    #endregion
}
