/*
 * Builds a command-line string through chained calls, each returning the same instance. Command,
 * switch and property appends end with a space, so the finished command carries a trailing space.
 */
using System;
using System.Linq;
using System.Text;

namespace SiMon_Common.Services
{
    public class CommandBuilder
    {
        public StringBuilder Builder { get; } = new StringBuilder();

        public string GetCommand() => Builder.ToString();

        public CommandBuilder AppendCommand(string command)
        {
            Builder.Append(command).Append(' ');
            return this;
        }

        public CommandBuilder AppendSwitch(string @switch)
        {
            Builder.Append(@switch).Append(' ');
            return this;
        }
        public CommandBuilder AppendProperty(string flag, string value)
        {
            Builder.Append(flag).Append(' ');
            // For example, flag -f with value my file gives -f "my file", and value a"b gives -f
            // "a\"b", each followed by a space.
            var isMultipart = value.Contains(' ') || value.Contains('"');
            if (isMultipart) Builder.Append('"');
            Builder.Append(value.Replace("\"", "\\\""));
            if (isMultipart) Builder.Append('"');
            Builder.Append(' ');                                    
            return this;
        }

        /// <summary>
        /// Append and AppendLine add no separating space.
        /// </summary>
        public CommandBuilder Append<T>(T value)
        {
            Builder.Append(value);
            return this;
        }

        public CommandBuilder AppendLine(string value)
        {
            Builder.AppendLine(value);
            return this;
        }
    }
}
