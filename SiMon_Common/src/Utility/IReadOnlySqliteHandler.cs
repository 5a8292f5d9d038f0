/*
 * Opens, initialises and closes a SQLite async connection exposed as DBConn, with IsOpen reporting
 * its state.
 */
using System.Threading.Tasks;
using SQLite;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Utility;

public interface IReadOnlySqliteHandler
{
	SQLiteAsyncConnection DBConn { get; }
	bool IsOpen { get; }
	void OpenDatabaseConnection();
	Task CloseDatabaseConnection();
	Task<bool> InitialiseDatabaseAsync();
}
