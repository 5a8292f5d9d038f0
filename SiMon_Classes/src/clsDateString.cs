/*
 * One timestamped log line for activity logs and progress reports: the text, the time it was
 * written and its priority. The values are fixed in the constructor.
 */
using System;

namespace SiMon_Classes
{
    public class clsDateString
    {
        /// <summary>
        /// Creates a log line; a missing timestamp is replaced by the current local time.
        /// </summary>
        /// <param name="stringValue">The text of the line.</param>
        /// <param name="timestamp">The time of the line, <see cref="DateTime.Now"/> if null.</param>
        /// <param name="priority">The priority of the line.</param>
        public clsDateString(string stringValue, DateTime? timestamp = null, MessagePriority priority = MessagePriority.Default)
        {
            StringValue = stringValue;
            Timestamp = timestamp ?? DateTime.Now;
            Priority = priority;
        }

        /// <summary>
        /// Creates a log line about one item, written now with the default priority.
        /// </summary>
        /// <param name="stringValue">The text of the line.</param>
        /// <param name="displayName">The name of the item the line is about.</param>
        public clsDateString(string stringValue, string displayName) : this(stringValue)
        {
            DisplayName = displayName;
        }

        public string StringValue { get; }

        public DateTime Timestamp { get; }

        public MessagePriority Priority { get; }

        /// <summary>
        /// The name of the item the line is about; null when none was given.
        /// </summary>
        public string DisplayName { get; }
    }
}
