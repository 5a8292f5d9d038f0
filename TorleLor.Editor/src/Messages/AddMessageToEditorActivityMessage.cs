using SiMon_Classes;

namespace TorleLor.Editor.Messages;

/// <summary>
/// Represents a message that is to be added to the editor's activity log, including its content and associated
/// metadata.
/// </summary>
/// <remarks>Use this class to create messages that can be displayed in the editor's activity log, such as status
/// updates or error notifications. Each message includes the content, timestamp, and priority level, which can be used
/// by the editor to organize and display messages appropriately. The content is immutable and must be defined at the
/// time of creation.</remarks>
public class AddMessageToEditorActivityMessage
{
    #region Properties

    /// <summary>
    /// Gets the date and string value associated with the current instance.
    /// </summary>
    public clsDateString Content { get; }

    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AddMessageToEditorActivityMessage"/> class with the specified date
    /// string content.
    /// </summary>
    /// <param name="content">The date string content of the message. Cannot be null.</param>
    public AddMessageToEditorActivityMessage(clsDateString content)
    {
        Content = content;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AddMessageToEditorActivityMessage"/> class with the specified
    /// message, timestamp, and priority level.
    /// </summary>
    /// <param name="message">The message content to associate with the new instance. Cannot be null or empty.</param>
    /// <param name="priority">The priority level of the message. Determines the importance of the message relative to others.</param>
    /// <param name="timestamp">The time at which the message was created. If not specified, the current date and time is used.</param>
    public AddMessageToEditorActivityMessage(string message, MessagePriority priority = MessagePriority.Information, DateTime? timestamp = null)
    {
        // Set Timestamp if null
        timestamp ??= DateTime.Now;

        // Set Data Object
        Content = new clsDateString(message, timestamp, priority);
    }

    #endregion
}
