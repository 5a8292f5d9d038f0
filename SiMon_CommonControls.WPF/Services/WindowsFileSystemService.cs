/*
 * Part of the common WPF control library, written from what its callers use. The file system
 * service of the Windows client: as the default one, and it can grant full access to a directory,
 * so directories created for all users of the machine stay writable for each of them.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using SiMon_Common.Services;

namespace SiMon_CommonControls.WPF.Services;

public class WindowsFileSystemService : DefaultFileSystemService
{
	/// <summary>
	/// Gives the local Users group full control of the directory, inherited by everything in it.
	/// Returns false when the access rules cannot be read or written.
	/// </summary>
	public override bool SetFullDirectoryAccess(DirectoryInfo directory)
	{
		try
		{
			var usersGroup = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
			var accessRule = new FileSystemAccessRule(usersGroup,
				FileSystemRights.FullControl,
				InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
				PropagationFlags.None,
				AccessControlType.Allow);

			DirectorySecurity security = directory.GetAccessControl();
			security.AddAccessRule(accessRule);
			directory.SetAccessControl(security);
			return true;
		}
		catch (Exception ex)
		{
			System.Diagnostics.Trace.TraceError(ex.ToString());
			return false;
		}
	}
}
