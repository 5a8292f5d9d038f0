using SiMon_Classes;

namespace TorleLor.Editor.Messages;

/// <summary>
/// Represents a message that indicates a change in the status of a datakonfig.
/// </summary>
/// <remarks>This message is typically used to notify subscribers about updates to the status of a datakonfig,
/// allowing for reactive handling of status changes in a publish-subscribe messaging system.</remarks>
public class ChangeDatakonfigStatusMessage
{
    /// <summary>
    /// Initializes a new instance of the ChangeDatakonfigStatusMessage class with the specified name, status, and
    /// sender.
    /// </summary>
    /// <param name="dkName">The name of the datakonfig whose status is being changed. Cannot be null or empty.</param>
    /// <param name="status">The new status to apply to the datakonfig.</param>
    /// <param name="sender">The object that is sending the status change message. This parameter provides context about the source of the
    /// message.</param>
    public ChangeDatakonfigStatusMessage(string dkName, EditorItemStatus status, object sender)
    {
        DkName = dkName;
        Status = status;
        Sender = sender;
    }

    #region Properties

    /// <summary>
    /// Gets the name of the Datakonfig instance.
    /// </summary>
    public string DkName { get; }
    /// <summary>
    /// Gets the current status of the editor item.
    /// </summary>
    public EditorItemStatus Status { get; }
    /// <summary>
    /// Gets the source object that triggered the event.
    /// </summary>
    public object Sender { get; }

    #endregion
}
