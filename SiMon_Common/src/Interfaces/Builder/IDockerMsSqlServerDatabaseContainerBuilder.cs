/*
 * Fluent contract for a Microsoft SQL Server container. Setters for the database port, the data
 * and script volumes and SetSAPassword return the concrete builder so calls chain. Build yields
 * DockerDatabaseContainerData.
 */
using SiMon_Common.Services.Docker;

namespace SiMon_Common.Interfaces.Builder;

public interface IDockerMsSqlServerDatabaseContainerBuilder
{
    public DockerDatabaseContainerData Build();

    public DockerMsSqlServerDatabaseContainerBuilder SetDatabasePort(int databasePort);
    public DockerMsSqlServerDatabaseContainerBuilder SetDataVolume(string hostPath);
    public DockerMsSqlServerDatabaseContainerBuilder SetScriptVolume(string hostPath, bool removeWhenContainerIsRemoved = false);
    public DockerMsSqlServerDatabaseContainerBuilder SetDefaultDatabasePort();
    public DockerMsSqlServerDatabaseContainerBuilder SetSAPassword(string password);
}
