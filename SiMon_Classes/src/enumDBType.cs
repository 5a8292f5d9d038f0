namespace SiMon_Classes
{
	/// <summary>
	/// Defines the database type.
	/// </summary>
	public enum enumDBType
	{
		unknown,
		firebird,
		sqlserver,
		file, // (Access, CSV, ...)
		memory
	}
}
