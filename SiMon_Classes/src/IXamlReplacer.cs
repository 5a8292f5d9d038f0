namespace SiMon_Classes;

public interface IXamlReplacer
{
	/// <summary>
	/// Replaces all code blocks and returns a list of unresolved replacements.
	/// </summary>
	/// <param name="inputS">The 'dirty' xaml </param>
	/// <param name="isCacheable">1 = used to cache includes only, 2 = used if maximum of 5 levels of includes reached.</param>  
	/// <returns>All unresolved functions</returns>
	public ReplaceResult ReplaceAll(string inputS, int isCacheable, string[]? replaceTagArray = null);
	List<string> GetErrorMessages();
	void ClearErrorMessages();
	public string ReplaceUserTag(string inputS);
	public string ReplaceSimonDKs(string inputS);
	public string ReplaceSDKs(string inputS);
	public string ReplaceVersionTags(string inputS, Version currentVersion);
	public string ReplacePlatformTags(string inputS, string platformTag);
	public string ReplaceReplaceTags(string inputS, string[] replaceTagArray);
	public ReplaceResult ReplaceIncludes(string inputS, int isCacheable, string[]? replaceTagArray = null);
}
