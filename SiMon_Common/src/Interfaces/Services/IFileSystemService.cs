/*
 * Directory helpers to create a directory with full access, delete it, measure its size and grant
 * full access. The out directory is non-null only when TryCreateDirectoryWithFullAccess returns
 * true.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace SiMon_Common.Interfaces.Services;

public interface IFileSystemService
{
	public bool TryCreateDirectoryWithFullAccess(string folderPath, [NotNullWhen(true)] out DirectoryInfo directory);
	public void DeleteDirectory(string folderPath, bool recursive = false);
	public long GetDirectorySize(string folderPath);
	public bool SetFullDirectoryAccess(DirectoryInfo directory);
}
