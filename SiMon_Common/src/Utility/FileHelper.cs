using System.IO;

namespace SiMon_Common.Utility
{
	/// <summary>
	///  Helpers for File/Path/Directory handling
	/// </summary>
	public static class FileHelper
	{
		/// <summary>
		/// The returned folder is not removed automatically; the caller owns it.
		/// </summary>
		public static string GetTemporaryDirectory()
		{
			// Use a temporary file as a base, 
			// because we can be sure it's a valid path without any invalid characters etc.
			string tempFolder = Path.GetTempFileName();

			// However, GetTempFileName creates a file, which we don't want, 
			// so we delete that file...
			File.Delete(tempFolder);

			// ...and create a directory there instead
			Directory.CreateDirectory(tempFolder);

			return tempFolder;
		}
	}
}
