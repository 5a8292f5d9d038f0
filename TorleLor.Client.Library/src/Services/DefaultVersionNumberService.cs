using System.Reflection;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Models;

namespace TorleLor.Client.Library.Services;

/// <summary>
/// Version information of the running application, read from the entry assembly's attributes.
/// There is no update source, so the local version is always reported as the newest one.
/// </summary>
public class DefaultVersionNumberService : IVersionNumberService
{
    private static Assembly LocalAssembly => Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

    public async Task<VersionUpdate> CheckSimulationClientUpdateAvailable(string networkName)
    {
        await Task.CompletedTask;
        var localVersion = GetLocalAssemblyVersion();
        return new VersionUpdate(localVersion, localVersion);
    }

    public Version GetLocalAssemblyVersion()
        => LocalAssembly.GetName().Version ?? new Version(0, 0, 0, 0);

    public string GetLocalAssemblyCompanyInfo()
        => LocalAssembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty;

    public string GetLocalAssemblyCopyrightInfo()
        => LocalAssembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;
}
