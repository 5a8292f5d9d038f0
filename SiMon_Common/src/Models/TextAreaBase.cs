/*
 * Defines line-based text positions: a base holding a line number, a subtype adding start and end
 * offsets, and a subtype that marks a whole line.
 */
namespace SiMon_Common.Models
{
    public class TextAreaBase
    {
        public int LineNumber { get; set; }

        public TextAreaBase(int lineNumber)
        {
            LineNumber = lineNumber;
        }
    }

    public class TextAreaIdentifier : TextAreaBase
    {
        public TextAreaIdentifier(int lineNumber, int startOffset, int endOffset) : base(lineNumber)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        /// <summary>
        /// Offsets are not checked against each other, so EndOffset may be less than StartOffset.
        /// </summary>
        public int StartOffset { get; set; } = 0;
        public int EndOffset { get; set; } = 0;
    }

    public class FullLineIdentifier : TextAreaBase
    {
        public FullLineIdentifier(int lineNumber) : base(lineNumber)
        {
            
        }
    }
}
