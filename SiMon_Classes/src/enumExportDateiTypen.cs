namespace SiMon_Classes
{
	/// <summary>
	/// Defines the available export file types (csv, xlsx).
	/// </summary>
	public enum enumExportDateiTypen
	{
		CSV,
		XLS
	}

	/// <summary>
	/// Defines the available export types (payload target).
	/// </summary>
	public enum enumExportTyp
	{
		None,
		Festplatte,
		Email
	}
}
