/*
 * Describes one unmet dependency: its package name, the required and installed versions, a reason
 * and its kind. The constructor sets every property; when only the name is passed, the versions
 * stay null, the reason is empty and the kind is Package.
 */
using SiMon_Common.Enums;

// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

public class MissingDependency
{
	public string PackageName { get;set; }
	public System.Version? RequiredVersion { get; set; }
	public System.Version? InstalledVersion { get; set; }
	public string MissingReason { get; set; }
	public MissingDependencyType MissingDependencyType { get; set; }


	public MissingDependency(string packageName,
		System.Version? requiredVersion = null,
		System.Version? installedVersion = null,
		string missingReason = "",
		MissingDependencyType dependencyType = MissingDependencyType.Package)
	{
		PackageName = packageName;
		RequiredVersion = requiredVersion;
		InstalledVersion = installedVersion;
		MissingReason = missingReason;
		MissingDependencyType = dependencyType;
	}
}
