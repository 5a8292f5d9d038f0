using SiMon_Common.Models;
using System;
using System.Threading.Tasks;

namespace SiMon_Common.Interfaces.Services;

public interface IVersionNumberService
{
	Task<VersionUpdate> CheckSimulationClientUpdateAvailable(string networkName);
	public Version GetLocalAssemblyVersion();
	public string GetLocalAssemblyCompanyInfo();
	public string GetLocalAssemblyCopyrightInfo();
}
