using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace SiMon_Common.Utility;

/// <summary>
/// Every lookup here returns null (or an empty sequence or array) rather than throwing when the
/// assembly, resource name or stream is missing, so callers must check for null.
/// </summary>
public static class AssemblyResourceDataProvider
{
    /// <summary>
    ///     Gets a resource content from the assembly specified by the type parameter <paramref name="TAssembly" />, given the
    ///     embedded path to the resource.
    ///     Example: GetResourceContent{myAssemblyType}("folderPath", "containingFolderPath",
    ///     "testDataFileName.extension")
    /// </summary>
    /// <typeparam name="TAssembly">An assembly type.</typeparam>
    /// <typeparam name="TResult">The result type for deserialisation.</typeparam>
    /// <param name="path">The folder path, as string array, to the containing folder of the resource.</param>
    /// <returns></returns>
    public static TResult? GetResourceContent<TAssembly, TResult>(params string[] path)
    {
        // The embedded text is read first; a missing resource yields default(TResult) without
        // calling the JSON deserialiser.
        var result = GetResourceContent<TAssembly>(path);
        if (result == null)
            return default;

        // Newtonsoft may also return null here, for example when the resource contains the JSON
        // literal null.
        return JsonConvert.DeserializeObject<TResult>(result);
    }

    /// <summary>
    /// Here the name prefix comes from the assemblyName argument, not from TAssembly; TAssembly
    /// only decides which assembly's manifest is searched.
    /// </summary>
    public static string? GetResourceContent<TAssembly>(string assemblyName, params string[] path)
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return null;

        // Only the part before the first comma is used, so "Lib, Version=1.0" with segments
        // "TestData", "a.json" becomes "Lib.TestData.a.json".
        var fullResourceName = GetFullResourceName(assemblyName, path);
        if (string.IsNullOrWhiteSpace(fullResourceName))
            return null;

        var resourceList = assembly.GetManifestResourceNames();
        // Manifest names are compared exactly, so the case must match the name in the manifest.
        if (!resourceList.Contains(fullResourceName))
            return null;

        using var stream = assembly.GetManifestResourceStream(fullResourceName);
        if (stream == null)
            return null;

        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// The prefix is the simple name of TAssembly's assembly, taken from its FullName.
    /// </summary>
    public static string? GetResourceContent<TAssembly>(params string[] path)
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return null;

        var fullResourceName = GetFullResourceName(assembly, path);
        if (string.IsNullOrWhiteSpace(fullResourceName))
            return null;

        var resourceList = assembly.GetManifestResourceNames();
        if (!resourceList.Contains(fullResourceName))
        {
            // The full list of manifest names is traced to show the actual spelling when a name
            // does not match; the method still returns null.
            Trace.TraceWarning($"Embedded resource '{fullResourceName}' not found, available resources:");
            foreach (var resource in resourceList) Trace.TraceInformation(resource);

            return null;
        }

        using var stream = assembly.GetManifestResourceStream(fullResourceName);
        if (stream == null)
            return null;

        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    ///     Gets a resource content from the assembly specified by the type parameter <paramref name="TAssembly" />, based on
    ///     the full path of the resource:
    ///     For example: "mybaseNamespace.TestData.myTestFile.extension"
    /// </summary>
    /// <typeparam name="TAssembly"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="resourcePath"></param>
    /// <param name="checkForAssemblyName">
    ///     If true, the assembly name is checked. For example: resourcePath "mybaseNamespace.TestData.myTestFile.extension", in
    ///     which case "myBaseNamespace" is taken as assembly name and must match the namespace of the assembly
    /// </param>
    /// <returns></returns>
    public static TResult? GetResourceForFullResourcePath<TAssembly, TResult>(string resourcePath,
        bool checkForAssemblyName = true)
    {
        var result = GetResourceContentForFullResourcePath<TAssembly>(resourcePath, checkForAssemblyName);
        if (result == null)
            return default;

        return JsonConvert.DeserializeObject<TResult>(result);
    }

    public static TResult? GetResourceForFullResourcePath<TResult>(Assembly? assembly, string resourcePath,
        bool checkForAssemblyName = true)
    {
        var result = GetResourceContentForFullResourcePath(assembly, resourcePath, checkForAssemblyName);
        if (result == null)
            return default;

        return JsonConvert.DeserializeObject<TResult>(result);
    }

    public static string? GetResourceContentForFullResourcePath<TAssembly>(string resourcePath,
        bool checkForAssemblyName = true)
    {
        var assembly = typeof(TAssembly).Assembly;
        return GetResourceContentForFullResourcePath(assembly, resourcePath, checkForAssemblyName);
    }

    public static string? GetResourceContentForFullResourcePath(Assembly? assembly, string resourcePath,
        bool checkForAssemblyName = true)
    {
        if (assembly == null)
            return null;

        var assemblyName = assembly.GetName().Name;
        if (assemblyName == null)
            return null;

        // StartsWith with no comparison argument is culture-sensitive and case-sensitive; the name
        // must start the path, but no dot after it is required.
        if (checkForAssemblyName && !resourcePath.StartsWith(assemblyName))
            return null;

        var resourceList = assembly.GetManifestResourceNames();
        if (!resourceList.Contains(resourcePath))
            return null;

        using var stream = assembly.GetManifestResourceStream(resourcePath);
        if (stream == null)
            return null;

        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    ///     Gets the resource at the specified path from the assembly specified by the generic parameter <see cref="TAssembly" />.
    ///     Returns a byte array.
    /// </summary>
    /// <param name="path"></param>
    /// <typeparam name="TAssembly"></typeparam>
    /// <returns></returns>
    public static byte[]? GetResourceContentAsBytes<TAssembly>(params string[] path)
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return null;

        var fullResourceName = GetFullResourceName(assembly, path);
        if (string.IsNullOrWhiteSpace(fullResourceName))
            return null;

        var resourceList = assembly.GetManifestResourceNames();
        if (!resourceList.Contains(fullResourceName))
            return null;

        using var stream = assembly.GetManifestResourceStream(fullResourceName);
        if (stream == null)
            return null;

        byte[]? binary = null;
        using (var memoryStream = new MemoryStream())
        {
            stream.CopyTo(memoryStream);
            binary = memoryStream.ToArray();
        }

        return binary;
    }

    /// <summary>
    /// Same check as GetResourceContentForFullResourcePath, but a null assembly name only causes a
    /// rejection when checkAssemblyName is true.
    /// </summary>
    public static byte[]? GetResourceContentForFullResourcePathAsBytes<TAssembly>(string resourcePath, bool checkAssemblyName = true)
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return null;

        if (checkAssemblyName)
        {
            var assemblyName = assembly.GetName().Name;
            if (assemblyName == null || !resourcePath.StartsWith(assemblyName))
                return null;
        }
        
        var resourceList = assembly.GetManifestResourceNames();
        if (!resourceList.Contains(resourcePath))
            return null;

        using var stream = assembly.GetManifestResourceStream(resourcePath);
        if (stream == null)
            return null;

        byte[]? binary = null;
        using (var memoryStream = new MemoryStream())
        {
            stream.CopyTo(memoryStream);
            binary = memoryStream.ToArray();
        }

        return binary;
    }

    /// <summary>
    ///     Note: consume the enumerable within a using block. DO NOT assign this outer functions return value to a variable
    ///     outside of a using block.
    /// </summary>
    public static IEnumerable<string>? GetResourceContentByLinesForAssembly<TAssembly>(params string[] path)
    {
        var currentAssembly = typeof(TAssembly).Assembly;
        if (currentAssembly == null)
            yield break;

        var resourcePath = GetFullResourceName(currentAssembly, path);
        if (string.IsNullOrWhiteSpace(resourcePath))
            yield break;

        var resources = currentAssembly.GetManifestResourceNames();
        if (!resources.Contains(resourcePath))
            yield break;

        using var stream = currentAssembly.GetManifestResourceStream(resourcePath);
        if (stream == null)
            yield break;

        using var streamReader = new StreamReader(stream);

        // ReadLine removes the line terminators, and a final empty line after a trailing newline
        // is not returned.
        while (true)
        {
            var line = streamReader.ReadLine();
            if (line == null)
                break;

            yield return line;
        }
    }

    /// <summary>
    ///     Note: consume the enumerable within a using block. DO NOT assign this outer functions return value to a variable
    ///     outside of a using block.
    /// </summary>
    public static IEnumerable<string>? GetResourceContentByLines<TAssembly>(string assemblyName,
        params string[] path)
    {
        var currentAssembly = typeof(TAssembly).Assembly;
        if (currentAssembly == null)
            yield break;

        var resourcePath = GetFullResourceName(assemblyName, path);
        if (string.IsNullOrWhiteSpace(resourcePath))
            yield break;

        var resources = currentAssembly.GetManifestResourceNames();
        if (!resources.Contains(resourcePath))
            yield break;

        using var stream = currentAssembly.GetManifestResourceStream(resourcePath);
        if (stream == null)
            yield break;

        using var streamReader = new StreamReader(stream);

        while (true)
        {
            var line = streamReader.ReadLine();
            if (line == null)
                break;

            yield return line;
        }
    }

    public static string[] GetResourceNames<TAssembly>()
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return [];

        return assembly.GetManifestResourceNames();
    }

    public static string[] GetResourceNamesStartingWith<TAssembly>(bool prependAssemblyName, params string[] path)
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return [];

        var resourceNames = assembly.GetManifestResourceNames();
        var pathNames = string.Join('.', path);

        // With prependAssemblyName the filter becomes "AssemblyName.seg1.seg2". An empty path
        // array leaves a trailing dot in that case, or an empty filter that matches every name
        // otherwise.
        var filter = !prependAssemblyName ? pathNames : string.Join('.', [assembly.GetName().Name, pathNames]);

        // Unlike the exact lookups above, this prefix match ignores case and uses the current
        // culture.
        return resourceNames.Where(x => x.StartsWith(filter, StringComparison.CurrentCultureIgnoreCase)).ToArray();
    }

    public static string[] GetResourceNames(Assembly? assembly)
    {
        if (assembly == null)
            return [];

        return assembly.GetManifestResourceNames();
    }

    /// <summary>
    /// The null-forgiving operator means a null assembly throws NullReferenceException here instead
    /// of returning null.
    /// </summary>
    public static string? GetFullResourceName(this Assembly? assembly, params string[] path)
    {
        var fullName = assembly!.FullName;
        if (fullName == null)
            return null;

        var assemblyNames = fullName.Split(',');
        if (assemblyNames.Length == 0)
            return null;

        var name = assemblyNames[0];

        var other = string.Join('.', path);

        // Split always returns at least one element, so the length check never returns null. An
        // empty path gives "Name." with a trailing dot.
        return $"{name}.{other}";
    }

    public static string? GetFullResourceName(string? assemblyNamespace, string[] pathSegments)
    {
        if (assemblyNamespace == null)
            return null;

        var assemblyNames = assemblyNamespace.Split(',');
        if (assemblyNames.Length == 0)
            return null;

        var name = assemblyNames[0];

        var other = string.Join('.', pathSegments);

        return $"{name}.{other}";
    }

    /// <summary>
    ///     Creates a copy of the external test data in a temporary directory (according to shared UnitTest specification
    ///     for external data)
    ///     and returns the path to the temporary directory.
    /// </summary>
    /// <typeparam name="TAssembly"></typeparam>
    /// <param name="directoryName"></param>
    /// <returns></returns>
    /// <remarks>
    ///     <list type="bullet">
    ///         <item>
    ///             Must always be disposed to remove the copied test data.
    ///         </item>
    ///     </list>
    /// </remarks>
    public static string? CreateCopyForExternalTestData<TAssembly>(string directoryName)
    {
        // The directory must be directly located in the assembly versions root directory
        var externalTestDataDirectory = GetExternalTestDataDirectory<TAssembly>(directoryName);
        if (externalTestDataDirectory == null)
            return null;

        if (!Directory.Exists(externalTestDataDirectory))
            return null;

        // Only files directly in the folder are copied; subdirectories are skipped.
        var sourceFiles = Directory.GetFiles(externalTestDataDirectory).ToList();
        var tempFolder = CreateTempDirectory().FullName;

        // If any copy fails, the temporary folder and the files already copied are removed and
        // null is returned.
        if (!CopyFiles(tempFolder, sourceFiles))
        {
            RemoveTestDataDirectory(tempFolder);
            return null;
        }

        return tempFolder;
    }

    /// <summary>
    ///     Copies the resource at the given path into a temporary directory with the given filename.
    /// </summary>
    /// <param name="fileName"></param>
    /// <typeparam name="TAssembly"></typeparam>
    /// <returns>The path to the copied resource</returns>
    public static string? CopyResourceToTempDirectory<TAssembly>(string fileName, string[] pathSegmentsToResource)
    {
        var tempFolderPath = CreateTempDirectory().FullName;
        if (!Directory.Exists(tempFolderPath))
            return null;

        // Note that the assembly name is not passed here, so the segments must form the full name
        // after the assembly prefix.
        var resourceContent = GetResourceContent<TAssembly>(pathSegmentsToResource);
        if (resourceContent == null)
        {
            RemoveTestDataDirectory(tempFolderPath);
            return null;
        }

        var destinationFile = Path.Combine(tempFolderPath, fileName);
        if (string.IsNullOrWhiteSpace(destinationFile))
            return null;

        // WriteAllText writes UTF-8 without a byte order mark, so binary resources lose data this
        // way; use the bytes variant for those.
        File.WriteAllText(destinationFile, resourceContent);
        return destinationFile;
    }
    
    public static string? CopyResourceToTempDirectoryForFullResourcePath<TAssembly>(string fileName, string resourcePath)
    {
        var tempFolderPath = CreateTempDirectory().FullName;
        if (!Directory.Exists(tempFolderPath))
            return null;

        // The assembly-name check is turned off, so any full manifest name of TAssembly's assembly
        // is accepted.
        var resourceContent = GetResourceContentForFullResourcePath<TAssembly>(resourcePath, false);
        if (resourceContent == null)
        {
            RemoveTestDataDirectory(tempFolderPath);
            return null;
        }

        var destinationFile = Path.Combine(tempFolderPath, fileName);
        if (string.IsNullOrWhiteSpace(destinationFile))
            return null;

        File.WriteAllText(destinationFile, resourceContent);
        return destinationFile;
    }

    public static string? CopyResourceToDirectory<TAssembly>(string fileName, string directory,
        string[] pathSegmentsToResource)
    {
        if (!Directory.Exists(directory))
            return null;

        var resourceContent = GetResourceContent<TAssembly>(pathSegmentsToResource);
        if (resourceContent == null)
            return null;

        var destinationFile = Path.Combine(directory, fileName);
        if (string.IsNullOrWhiteSpace(destinationFile))
            return null;

        File.WriteAllText(destinationFile, resourceContent);
        return destinationFile;
    }

    /// <summary>
    ///     Copies file as byte[] to a temporary created directory
    /// </summary>
    /// <param name="filename"></param>
    /// <typeparam name="TAssembly"></typeparam>
    /// <returns>The path to the copied resource</returns>
    public static string? CopyResourceAsBytesToTempDirectory<TAssembly>(string filename, params string[] resourcePath)
    {
        var tempFolderPath = CreateTempDirectory().FullName;
        if (!Directory.Exists(tempFolderPath))
            return null;

        var filePath = CopyResourceAsBytes<TAssembly>(filename, tempFolderPath, resourcePath);
        if (filePath == null)
            RemoveTestDataDirectory(tempFolderPath);

        return filePath;
    }

    public static string? CopyResourceAsBytes<TAssembly>(string filename, string targetFolder, params string[] resourcePath)
    {
        // The file name is also the last segment of the resource name, so the resource
        // "Asm.a.b.file.db" is written as "file.db".
        var resourceData = GetResourceContentAsBytes<TAssembly>([.. resourcePath, filename]);
        if (resourceData == null)
            return null;

        var filePath = Path.Combine(targetFolder, filename);
        File.WriteAllBytes(filePath, resourceData);
        return filePath;
    }

    /// <summary>
    /// The loop picks random names until one does not exist yet. Another process could still create
    /// the same folder between the check and Create.
    /// </summary>
    public static DirectoryInfo CreateTempDirectory()
    {
        DirectoryInfo directory;
        do
        {
            var tempFolderPath = Path.GetTempPath();
            var randomTempFolderName = Path.GetRandomFileName();
            var fullTempFolderPath = Path.Combine(tempFolderPath, randomTempFolderName);

            directory = new DirectoryInfo(fullTempFolderPath);
        } while (directory.Exists);

        directory.Create();
        return directory;
    }

    /// <summary>
    /// Files that were copied before a failure are not removed; File.Copy without overwrite fails
    /// if the target already exists.
    /// </summary>
    private static bool CopyFiles(string destination, List<string> files)
    {
        foreach (var sourceFile in files)
        {
            var fileName = Path.GetFileName(sourceFile);
            var destinationFile = Path.Combine(destination, fileName);

            try
            {
                File.Copy(sourceFile, destinationFile);
            }
            catch (Exception)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    ///     Searches the external test data folder for the name given as parameter directoryName in the assembly given as
    ///     parameter TAssembly.
    /// </summary>
    /// <typeparam name="TAssembly">The assembly in which the folder resides</typeparam>
    /// <param name="directoryName">The name of the test data folder for the library (class library, not UnitTest project)</param>
    public static string? GetExternalTestDataDirectory<TAssembly>(string directoryName)
    {
        var assemblyDirectory = GetAssemblyDirectory<TAssembly>();
        if (assemblyDirectory == null)
            return null;

        return Path.Combine(assemblyDirectory, "TestData", "External", directoryName);
    }

    public static string? GetAssemblyDirectory<TAssembly>()
    {
        var assembly = typeof(TAssembly).Assembly;
        if (assembly == null)
            return null;

        var assemblyDirectory = assembly.Location;
        if (string.IsNullOrWhiteSpace(assemblyDirectory))
            return null;

        return Path.GetDirectoryName(assemblyDirectory);
    }

    /// <summary>
    /// Deletion is recursive and best effort: errors such as locked files are swallowed, so the
    /// folder may still exist afterwards.
    /// </summary>
    public static void RemoveTestDataDirectory(string? directoryPath)
    {
        if (string.IsNullOrWhiteSpace(directoryPath))
            return;

        if (!Directory.Exists(directoryPath))
            return;

        try
        {
            Directory.Delete(directoryPath, true);
        }
        catch (Exception)
        {
        }
    }
}
