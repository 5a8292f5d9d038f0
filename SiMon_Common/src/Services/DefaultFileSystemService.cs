using SiMon_Common.Interfaces.Services;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace SiMon_Common.Services
{
    /// <summary>
    /// Offers basic filesystem operations and properties
    /// </summary>
    public class DefaultFileSystemService : IFileSystemService
    {
        /// <summary>
        /// Attempts to create a new directory
        /// </summary>
        /// <param name="folderPath">Path to the new directory</param>
        /// <param name="directory">If successfull contains the DirectoryInfo to the new directory</param>
        /// <returns><see langword="True"/> when the <paramref name="directory"/> has been created, <see langword="false"/> when not</returns>
        public bool TryCreateDirectoryWithFullAccess(string folderPath, [NotNullWhen(true)] out DirectoryInfo? directory)
        {
            directory = new DirectoryInfo(folderPath);
            // An existing directory is reused; the result then depends only on whether access
            // could be set.
            if (directory.Exists) return SetFullDirectoryAccess(directory);

            // Creating throws on invalid paths or missing permission instead of returning false.
            directory.Create();
            //Creation failed
            if (!directory.Exists) return false;

            return SetFullDirectoryAccess(directory);
        }

        /// <summary>
        /// Deletes a direcory and everything in it
        /// </summary>
        /// <param name="folderPath">The path to the folder to delete</param>
        /// <param name="recursive">Whether subdirectories should also be deleted</param>
        /// <exception cref="IOException"></exception>
        public void DeleteDirectory(string folderPath, bool recursive = false)
        {
            Directory.Delete(folderPath, recursive);
        }

        /// <summary>
        /// Returns the size of a directory in Bytes
        /// </summary>
        /// <returns>size of the directory in Bytes</returns>
        public long GetDirectorySize(string folderPath)
        {
            // Empty, blank or missing paths count as zero bytes instead of throwing.
            if (string.IsNullOrWhiteSpace(folderPath) || !Directory.Exists(folderPath)) return 0;

            var dirInfo = new DirectoryInfo(folderPath);
            // Sums file lengths in all subdirectories; an inaccessible folder makes the
            // enumeration throw.
            return dirInfo.EnumerateFiles("*.*", SearchOption.AllDirectories).Sum(fi => fi.Length);
        }

        /// <summary>
        /// Attempts to set a <see cref="DirectoryInfo"/> to using the <see cref="FileSystemRights.FullControl"/>
        /// </summary>
        /// <param name="directory">The <see cref="DirectoryInfo"/> to modify</param>
        /// <returns><see langword="True"/> when it succeeds to modify the given <paramref name="directory"/>, <see langword="false"/> if not</returns>
        public virtual bool SetFullDirectoryAccess(DirectoryInfo directory)
        {
            // The base version never sets access, so TryCreateDirectoryWithFullAccess only returns
            // true when a subclass overrides this.
            return false;
        }
    }
}
