/*
 * Reads a named resource as text or bytes, returning null when absent.
 */
namespace TorleLor.Help.Utility;

public interface IResourceReader
{
	string? ReadResourceContent(string resourceName);
	byte[]? ReadResourceContentAsBytes(string resourceName);
}
