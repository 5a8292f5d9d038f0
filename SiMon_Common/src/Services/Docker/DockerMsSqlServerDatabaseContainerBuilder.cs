/*
 * Preconfigures the generic builder for an SQL Server container. The constructor sets the default
 * environment variables, a random administrator password and the default port binding, and the
 * helpers map fixed container paths and ports from DockerConstants. Because every setting lands in
 * keyed dictionaries, calling a helper after construction replaces the default rather than adding
 * a second entry.
 */
using SiMon_Common.Interfaces.Builder;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace SiMon_Common.Services.Docker;

public class DockerMsSqlServerDatabaseContainerBuilder : DockerDatabaseContainerBuilder<DockerMsSqlServerDatabaseContainerBuilder>, IDockerMsSqlServerDatabaseContainerBuilder
{
    private static readonly Dictionary<string, string> _DefaultEnvironmentVariables = new Dictionary<string, string>
    {
        {"ACCEPT_EULA", "Y" }
    };

    public DockerMsSqlServerDatabaseContainerBuilder()
    {
        foreach ((string key, string value) in _DefaultEnvironmentVariables)
        {
            this.SetEnvironmentVariable(key, value);
        }

        // A new GUID string serves as the password until SetSAPassword is called with another
        // value.
        this.SetSAPassword(Guid.NewGuid().ToString());
        this.SetDefaultDatabasePort();
    }

    public override DockerDatabaseContainerData Build()
    {
        DockerDatabaseContainerData data = BuildBasicDataItem();
        return data;
    }

    public DockerMsSqlServerDatabaseContainerBuilder SetSAPassword(string password)
    {
        // The same password goes under both environment variable names, so the two stay in step.
        this.SetEnvironmentVariable(DockerConstants.SQLServer.ENV_SA_Password, password);
        this.SetEnvironmentVariable(DockerConstants.SQLServer.ENV_SA_Password_Alternative, password);
        return this;
    }

    public DockerMsSqlServerDatabaseContainerBuilder SetDatabasePort(int databasePort)
    {
        // This uses the same container port key as the default binding, so it replaces that
        // binding.
        this.SetPortBinding(DockerConstants.SQLServer.Port, databasePort, "localhost");
        return this;
    }

    public DockerMsSqlServerDatabaseContainerBuilder SetDefaultDatabasePort()
    {
        this.SetPortBinding(DockerConstants.SQLServer.Port, DockerConstants.SQLServer.Port, "localhost");
        return this;
    }

    public DockerMsSqlServerDatabaseContainerBuilder SetDataVolume(string hostPath)
    {
        this.SetVolume(DockerConstants.SQLServer.DataVolumePath, hostPath, false);
        return this;
    }

    public DockerMsSqlServerDatabaseContainerBuilder SetScriptVolume(string hostPath, bool removeWhenContainerIsRemoved = false)
    {
        this.SetVolume(DockerConstants.SQLServer.ScriptsVolumePath, hostPath, removeWhenContainerIsRemoved);
        return this;
    }
}
