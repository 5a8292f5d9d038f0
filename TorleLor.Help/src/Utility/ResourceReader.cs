/*
 * Reads resources by full name through AssemblyResourceDataProvider, returning text or raw bytes,
 * with null when nothing was found.
 */
using SiMon_Common.Utility;

namespace TorleLor.Help.Utility;

public class ResourceReader : IResourceReader
{
	public string? ReadResourceContent(string resourceName)
	{
		return AssemblyResourceDataProvider.GetResourceContentForFullResourcePath<ResourceReader>(resourceName, true);
	}

	/// <summary>
	/// The byte variant serves the files that UseByteCopy selects.
	/// </summary>
	public byte[]? ReadResourceContentAsBytes(string resourceName)
	{
		return AssemblyResourceDataProvider.GetResourceContentForFullResourcePathAsBytes<ResourceReader>(resourceName, true);
	}
}
