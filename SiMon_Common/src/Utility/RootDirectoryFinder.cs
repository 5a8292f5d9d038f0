using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SiMon_Common.ReturnValues;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Utility
{
	public static class RootDirectoryFinder
	{
		private const string _SolutionExtension = ".sln";

		private static readonly string[] _ProjectExtensions = [".csproj", ".vbproj"];

		/// <summary>
		///  Looks for that solution file in a derived root directory. Sollution files are searched into the root directory from top to bottom, 
		///  based on the projects location within the current execution directory
		/// </summary>
		/// <remarks>
		///  Only use in Designtime.<br/><br/>
		///  For runtime use Applications to get Solution Path
		/// </remarks>
		/// <param name="solutionDirectory">The directory containing the solution file</param>
		/// <returns>True if the solution file was retrieved successfully. False otherwise</returns>
		public static bool TryFindSolutionDirectory(
			[NotNullWhen(true)] out DirectoryInfo? solutionDirectory)
		{
			// TryPickT0 only succeeds when a directory was found; the not-found case is discarded
			// and just yields false.
			if (FindDirectoryBasedOnExtension(_SolutionExtension).TryPickT0(out var directory, out _))
			{
				solutionDirectory = directory;
				return solutionDirectory != null;
			}

			solutionDirectory = null;
			return false;
		}

		/// <summary>
		/// Looks for the current project directory (C# or Visual Basic) from the current execution path directory from top to bottom
		/// </summary>
		/// <remarks>
		///  Only use in Designtime.<br/><br/>
		/// </remarks>
		/// <param name="projectDirectory">The directory containing the project</param>
		/// <returns>True if the projects was retrieved successfully. False otherwise</returns>
		public static bool TryFindProjectDirectory(
			[NotNullWhen(true)] out DirectoryInfo? projectDirectory)
		{
			if (FindDirectoryBasedOnExtension(_ProjectExtensions).TryPickT0(out var directory, out _))
			{
				projectDirectory = directory;
				return projectDirectory != null;
			}

			projectDirectory = null;
			return false;
		}

		private static DirectoryResult FindDirectoryBasedOnExtension(string extension)
		{
			return FindDirectoryBasedOnExtension([extension]);
		}

		/// <summary>
		/// Looks for that file extension in the exectuting directory folder and climbs up from there until it finds one or all folder have been scanned
		/// </summary>
		/// <param name="extensions">The extension you are looking for</param>
		/// <returns></returns>
		private static DirectoryResult FindDirectoryBasedOnExtension(IEnumerable<string> extensions)
		{
			var executingAssemblyDirectoryResult = GetAssemblyDirectory();
			if (!executingAssemblyDirectoryResult.TryPickT0(out var executingAssemblyDirectory, out var unfound))
			{
				return unfound;
			}

			// The search starts in the folder of this library's own assembly, not the entry
			// assembly, and climbs to the file system root.
			var directory = SearchDirectoryContainingFileWithExtension(executingAssemblyDirectory!, extensions);

			return directory;
		}

		private static DirectoryResult SearchDirectoryContainingFileWithExtension(DirectoryInfo startDirectory,
			IEnumerable<string> extensions)
		{
			var currentDirectory = startDirectory;

			if (currentDirectory == null || !currentDirectory.Exists)
			{
				return new DirectoryNotFound(startDirectory?.FullName);
			}

			// Each level lists all of its files; an unreadable directory throws here instead of
			// being skipped.
			while (
				currentDirectory != null &&
				!currentDirectory.GetFiles().Any(x => AnyExtensionMatches(x.Extension, extensions)))
			{
				currentDirectory = currentDirectory.Parent;
			}

			if (currentDirectory == null)
			{
				return new DirectoryNotFound(null);
			}

			return currentDirectory;
		}

		private static bool AnyExtensionMatches(string fileExtension, IEnumerable<string> compareExtensions)
		{
			// FileInfo.Extension already includes the dot; files without one have an empty
			// extension, which becomes "." and never matches.
			if (!fileExtension.StartsWith('.')) fileExtension = "." + fileExtension;
			return compareExtensions.Any(x => ExtensionMatches(fileExtension, x));
		}

		private static bool ExtensionMatches(string fileExtension, string unsafeExtension)
		{
			if (!fileExtension.StartsWith('.')) fileExtension = "." + fileExtension;
			if (!unsafeExtension.StartsWith('.')) unsafeExtension = "." + unsafeExtension;

			// Invariant, case-insensitive comparison, so "App.SLN" matches ".sln".
			return fileExtension.Equals(unsafeExtension, StringComparison.InvariantCultureIgnoreCase);
		}

		private static DirectoryResult GetAssemblyDirectory()
		{
			// Location is empty for single-file or in-memory assemblies, and then the not-found
			// branch is taken.
			var fullPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

			var executionDirectory = Path.GetDirectoryName(fullPath);
			if (string.IsNullOrWhiteSpace(executionDirectory))
			{
				return new DirectoryNotFound(executionDirectory);
			}

			return new DirectoryInfo(executionDirectory);
		}
	}
}
