/*
 * Exposes typed key-value settings and the recent-project list on top of the client SQLite
 * handler, opening and initialising the database lazily. Every public method first awaits
 * EnsureDbIsInitialised. When that fails, setters do nothing, getters return the caller's default
 * and the recent-project query returns an empty list. Once initialisation succeeds, Initialised
 * stays true and later calls skip the open and initialise steps entirely.
 */
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Services
{
    public class ClientSqliteStorageService : IStorageService
    {
        /// <summary>
        /// The handler owns the connection; this service only asks it to open and initialise, then
        /// delegates every read and write to it.
        /// </summary>
        private readonly IClientSqliteHandler _SqliteHandler;

        public ClientSqliteStorageService(IClientSqliteHandler sqliteHandler)
        {
            _SqliteHandler = sqliteHandler;
        }

        /// <summary>
        /// Set only from the result of InitialiseDatabaseAsync, so it stays false after a failed
        /// attempt and the next call retries.
        /// </summary>
        public bool Initialised { get; private set; }

        public async Task SetInt(string key, int value)
        {
            // If the database cannot be made ready, the value is dropped without any error
            // reaching the caller.
            if (!await EnsureDbIsInitialised())
                return;
            
            await _SqliteHandler.SetInt(key, value);
        }

        public async Task SetBool(string key, bool value)
        {
            if (!await EnsureDbIsInitialised())
                return;

            await _SqliteHandler.SetBool(key, value);
        }

        public async Task SetString(string key, string value)
        {
            if (!await EnsureDbIsInitialised())
                return;

            await _SqliteHandler.SetString(key, value);
        }

        public async Task SetDateTime(string key, DateTime value)
        {
            if (!await EnsureDbIsInitialised())
                return;

            await _SqliteHandler.SetDateTime(key, value);
        }

        public async Task SetDouble(string key, double value)
        {
            if (!await EnsureDbIsInitialised())
                return;

            await _SqliteHandler.SetDouble(key, value);
        }

        public async Task<int> GetInt(string key, int defaultValue)
        {
            // On an initialisation failure the caller's default comes back, so a caller cannot
            // tell a storage failure from a default value.
            if (!await EnsureDbIsInitialised())
                return defaultValue;

            return await _SqliteHandler.GetInt(key, defaultValue);
        }

        public async Task<double> GetDouble(string key, double defaultValue)
        {
            if (!await EnsureDbIsInitialised())
                return defaultValue;

            return await _SqliteHandler.GetDouble(key, defaultValue);
        }

        public async Task<bool> GetBool(string key, bool defaultValue)
        {
            if (!await EnsureDbIsInitialised())
                return defaultValue;

            return await _SqliteHandler.GetBool(key, defaultValue);
        }

        public async Task<string> GetString(string key, string defaultValue)
        {
            if (!await EnsureDbIsInitialised())
                return defaultValue;

            return await _SqliteHandler.GetString(key, defaultValue);
        }

        public async Task<DateTime> GetDateTime(string key, DateTime defaultValue)
        {
            if (!await EnsureDbIsInitialised())
                return defaultValue;

            return await _SqliteHandler.GetDateTime(key, defaultValue);
        }

        public async Task StoreRecentProject(RecentProject project)
        {
            if(!await EnsureDbIsInitialised())
                return;

            // The handler's upsert means storing the same simulation and configuration again only
            // refreshes that entry's LastUpdate instead of adding a duplicate.
            await _SqliteHandler.UpsertRecentProject(project);
        }

        public async Task<List<RecentProject>> GetRecentProjects(int amount = 10)
        {
            // An empty list stands in for a database that could not be initialised.
            if (!await EnsureDbIsInitialised())
                return new List<RecentProject>();

            return await _SqliteHandler.GetRecentProjects(amount);
        }

        /// <summary>
        /// Opens the connection if needed, then runs table initialisation and caches a successful
        /// result in Initialised; public callers use the returned flag to pick their fallback.
        /// </summary>
        public async Task<bool> EnsureDbIsInitialised()
        {
            if (Initialised)
                return true;

            if (!_SqliteHandler.IsOpen)
            {
                _SqliteHandler.OpenDatabaseConnection();

                // OpenDatabaseConnection returns nothing, so IsOpen is checked again; a
                // still-closed connection counts as failure and leaves Initialised false.
                if (!_SqliteHandler.IsOpen)
                    return false;
            }

            // A false result is stored as well, so the whole open-and-initialise sequence is
            // attempted again on the next call.
            Initialised = await _SqliteHandler.InitialiseDatabaseAsync();
            return Initialised;
        }
    }
}
