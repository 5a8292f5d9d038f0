/*
 * One SQLite row per recently opened project, linking a simulation and a configuration with a last
 * update time.
 */
using SQLite;

namespace TorleLor.Client.Library.Entities
{
    public class RecentProjectEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public Guid SimulationId { get; set; }
        public Guid ConfigurationId { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
