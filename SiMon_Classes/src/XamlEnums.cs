namespace SiMon_Classes
{
	/// <summary>
	/// Available xaml schema type replacements.
	/// </summary>
	public enum XamlReplaceType
	{
		ViewerVersion,
		ViewerVersionElse,
		SiMonDK,
		SiMonDKBinding,
		UserTag
	}

	/// <summary>
	/// The actual type (platform) of a XAML schema.
	/// </summary>
	public enum XamlType
	{
		WPFXaml,
		Xamarin,
	}
}
