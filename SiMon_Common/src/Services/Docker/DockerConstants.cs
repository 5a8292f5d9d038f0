/*
 * SQL Server container settings: the default port, the two password environment variables, the
 * script and data mount paths, and the init script name.
 */
namespace SiMon_Common.Services.Docker;


public static class DockerConstants
{
	public static class SQLServer
	{
		public const int Port = 1433;
		public const string ENV_SA_Password = "SA_PASSWORD";
		public const string ENV_SA_Password_Alternative = "MSSQL_SA_PASSWORD";
		public const string ScriptsVolumePath = "/var/sqlscripts";
		public const string DataVolumePath = "/var/opt/mssql/data";
		public const string InitDBScriptName = "init-db.sql";
	}
}
