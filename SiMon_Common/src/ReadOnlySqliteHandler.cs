/*
 * Provides read-only SQLite access through one lazily opened async connection per handler. The
 * constructor stores the path and tries to create the file's parent directory.
 * OpenDatabaseConnection builds the connection through the overridable CreateConnection, and
 * IsOpen guards against opening twice. CloseDatabaseConnection closes that connection and clears
 * the flag, and derived classes may override InitialiseDatabaseAsync.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

using SiMon_Common.Utility;
using SQLite;

namespace SiMon_Common
{
    public abstract class ReadOnlySqliteHandler : IReadOnlySqliteHandler
    {
        /// <summary>
        /// No Create flag is included, so opening does not create the database file.
        /// </summary>
        public const SQLiteOpenFlags ReadOnlyFlags = SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.SharedCache;
        
        public SQLiteAsyncConnection DBConn { get; protected set; }
        public bool IsOpen { get; protected set; }
        public string DatabasePath { get; protected set; }
        
        protected ReadOnlySqliteHandler(string databasePath)
        {
            DatabasePath = databasePath;
            // Runs before any connection exists, and its failures are only traced, so construction
            // does not throw from here.
            TryCreateDirectory(databasePath);
        }

        public void OpenDatabaseConnection()
        {
            // IsOpen is set only after CreateConnection returns, so an override that throws leaves
            // the handler closed.
            if (IsOpen) return;

            DBConn = CreateConnection();
            IsOpen = true;
        }

        /// <summary>
        /// The third argument is sqlite-net's storeDateTimeAsTicks.
        /// </summary>
        protected virtual SQLiteAsyncConnection CreateConnection() => new SQLiteAsyncConnection(DatabasePath, ReadOnlyFlags, true);

        protected static void TryCreateDirectory(string databaseFilePath)
        {
            if (string.IsNullOrWhiteSpace(databaseFilePath)) return;
            try
            {
                var directory = Path.GetDirectoryName(databaseFilePath);
                if (directory == null) return;
                Directory.CreateDirectory(directory);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        public async Task CloseDatabaseConnection()
        {
            // DBConn is not cleared, so a later open replaces it with a new connection.
            var connection = DBConn;
            if (connection != null) await connection.CloseAsync();
            IsOpen = false;
        }
        
        /// <summary>
        /// By default this does no setup and reports success.
        /// </summary>
        public virtual async Task<bool> InitialiseDatabaseAsync()
        {
            await Task.CompletedTask;
            return true;
        }
    }
}
