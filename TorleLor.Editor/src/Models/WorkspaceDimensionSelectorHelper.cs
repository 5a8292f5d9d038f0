/*
 * Describes one dimension mode choice with a header and a description for display.
 */
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Models
{
    public class WorkspaceDimensionSelectorHelper
    {
        public WorkspaceDimensionMode Mode { get; }

        public string Header { get; }

        public string Description { get; }

        public WorkspaceDimensionSelectorHelper(WorkspaceDimensionMode mode, string header = "", string description = "")
        {
            Mode = mode;
            // A null, empty or whitespace header or description falls back to the mode's enum
            // name.
            Header = string.IsNullOrWhiteSpace(header) ? mode.ToString() : header;
            Description = string.IsNullOrWhiteSpace(description) ? mode.ToString() : description;
        }
    }
}
