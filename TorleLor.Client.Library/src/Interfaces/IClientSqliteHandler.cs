/*
 * Extends the general SQLite handler with storage for recently opened projects.
 */
using SiMon_Common.Utility;
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Interfaces
{
    public interface IClientSqliteHandler : ISqliteHandler, IReadOnlySqliteHandler
    {
        /// <summary>
        /// Returns up to amount projects. With no argument the limit is ten.
        /// </summary>
        public Task<List<RecentProject>> GetRecentProjects(int amount = 10);
        public Task UpsertRecentProject(RecentProject project);
    }
}
