namespace TorleLor.Help.Utility;

/// <summary>
/// Decides from a resource name's extension whether a file must be copied as raw bytes rather than
/// as text.
/// </summary>
internal static class NodeWriterExtensions
{
	private static readonly HashSet<string> _ByteExtensions = ["gif", "png", "jpg", "jpeg", "tif", "ico", "mp4", "mkv", "mpg", "mpeg"];

	internal static bool UseByteCopy(this string resourceName)
	{
		// Only the text after the last dot counts: "clip.mp4" gives "mp4" and returns true, while
		// "file." fails the length check and returns false. The set comparison is case-sensitive,
		// so "PNG" goes down the text path.
		if (!resourceName.Contains('.')) return false;

		int index = resourceName.LastIndexOf('.');
		if (resourceName.Length <= index + 1) return false;

		string extension = resourceName[(index + 1)..];
		return _ByteExtensions.Contains(extension);
	}
}
