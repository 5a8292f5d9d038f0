/*
 * Checks that calling RemoveContainerAtShutdown without an argument makes the built container
 * request removal at shutdown.
 */
using SiMon_Common.Services.Docker;

namespace TorleLor.Tests.Common;

public class DockerContainerBuilderTests
{
    [Fact]
    public void RemoveContainerAtShutdown_WithoutArgument_RequestsRemoval()
    {
        Assert.True(new DockerMsSqlServerDatabaseContainerBuilder().RemoveContainerAtShutdown().Build().RemoveAtShutdown);
    }
}
