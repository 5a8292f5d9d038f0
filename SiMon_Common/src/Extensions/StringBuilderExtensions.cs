using System.Text;

namespace SiMon_Common.Extensions;

public static class StringBuilderExtensions
{
    /// <summary>
    /// Appends the text padded with spaces on the right to totalWidth characters; longer text is
    /// appended as it is.
    /// </summary>
    public static StringBuilder AppendPadded(this StringBuilder builder, string text, int totalWidth)
    {
        return builder.Append(text.PadRight(totalWidth));
    }
}
