/*
 * Wraps a text area and a DiffMatchPatch operation, deriving from them a line number, a line
 * label, a one-character operation symbol and the count of changed characters.
 */
using System;

namespace SiMon_Common.Models
{
    public class TextDifferenceItem
    {
        public TextAreaIdentifier TextArea { get; set; }
        public DiffMatchPatch.Operation Operation { get; set; }

        /// <summary>
        /// This and the other derived members throw NullReferenceException if TextArea is null.
        /// </summary>
        public int Line { get { return TextArea.LineNumber; } }

        public string TextAreaInfo
        {
            get
            {
                return $"Line: {TextArea.LineNumber}";
            }
        }

        public string OperationShortcut
        {
            get
            {
                switch (Operation)
                {
                    case DiffMatchPatch.Operation.DELETE: return "-";
                    case DiffMatchPatch.Operation.INSERT: return "+";
                    case DiffMatchPatch.Operation.EQUAL:  return "=";
                }

                // Reached only for an Operation value outside the three named cases, such as a
                // cast integer.
                return "?";
            }
        }

        /// <summary>
        /// Absolute offset difference: StartOffset 5 and EndOffset 12 give 7, as does the reverse
        /// order.
        /// </summary>
        public int ChangedCharacterAmount { get { return Math.Abs(TextArea.EndOffset - TextArea.StartOffset); } }

        public TextDifferenceItem(TextAreaIdentifier textArea, DiffMatchPatch.Operation operation)
        {
            TextArea = textArea;
            Operation = operation;
        }
    }
}
