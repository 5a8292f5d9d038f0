/*
 * Adds a recent-projects table to the shared SQLite handler, stored at the application's database
 * path. Table creation runs the inherited tables first and then adds RecentProject. The upsert
 * matches an existing row by simulation id and configuration identifier and only refreshes its
 * LastUpdate. The query returns the newest rows first.
 */
using SiMon_Common.Utility;
using static TorleLor.Client.Library.ClientConstants;
using TorleLor.Client.Library.Interfaces;
using SQLite;

namespace TorleLor.Client.Library.Services
{
    public class ClientSqliteHandler : SqliteHandler, IClientSqliteHandler
    {
        public ClientSqliteHandler() : base(AppLocations.DatabasePath)
        {
        }

        protected override async Task CreateDatabaseTables(SQLiteAsyncConnection connection)
        {
            await base.CreateDatabaseTables(connection);
            await connection.CreateTableAsync<Models.RecentProject>();
        }

        public async Task UpsertRecentProject(Models.RecentProject project)
        {
            // When no open connection is obtained, the method returns without writing anything.
            var connectionSuccess = GetOpenConnectionThrowOtherwise(out var connection);
            if (!connectionSuccess)
                return;

            // Together, SimulationId and ConfigurationIdentifier act as the identity of a recent
            // project, so the same simulation with another configuration gets its own row.
            var foundProject = await connection
                .Table<Models.RecentProject>().Where(x => x.SimulationId == project.SimulationId && x.ConfigurationIdentifier == project.ConfigurationIdentifier)
                .FirstOrDefaultAsync();
            if (foundProject is null)
            {
                await connection.InsertAsync(project);
                return;
            }

            // Only LastUpdate is copied onto the stored row, so any other field of the incoming
            // project is not written for an existing entry.
            foundProject.LastUpdate = project.LastUpdate;
            await connection.UpdateAsync(foundProject);
        }

        public async Task<List<Models.RecentProject>> GetRecentProjects(int amount = 10)
        {
            // Reads DBConn directly rather than through the throwing helper, so a closed database
            // yields an empty list instead of an exception.
            var connection = DBConn;
            if (connection is null)
                return new List<Models.RecentProject>();
            // Newest first by LastUpdate; for example, amount 10 with 25 stored rows returns the
            // 10 most recently updated.
            return await connection.Table<Models.RecentProject>().OrderByDescending(x => x.LastUpdate).Take(amount).ToListAsync();
        }
    }
}
