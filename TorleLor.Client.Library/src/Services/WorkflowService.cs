/*
 * Scans the help folder named in settings for directories called workflows and reads every HTML
 * file beneath them, grouping the resulting workflow entries by a language ID taken from the path.
 * A file becomes a Workflow only if its head contains a non-blank name meta tag. The scan runs
 * once per instance unless forced, and a semaphore makes concurrent callers wait so that they then
 * see the finished result. The files of each folder are parsed in parallel into a concurrent bag,
 * and each entry then gets a path relative to its workflows folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using HtmlAgilityPack;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Services;

public partial class WorkflowService(ISettingsService settingsService) : IWorkflowService
{
    private readonly ISettingsService _SettingsService = settingsService;
    public Dictionary<string, WorkflowLanguageGroup> WorkflowsForLanguage { get; } = [];
    private bool _HasBeenUpdated;
    private readonly SemaphoreSlim _UpdateSemaphore = new(1, 1);

    public async Task UpdateWorkflows(bool forceUpdate = false)
    {
        try
        {
            await _UpdateSemaphore.WaitAsync();
            // This is checked under the semaphore, so a caller that waited during another scan
            // returns without scanning again.
            if (_HasBeenUpdated && !forceUpdate) return;
            // The dictionary is cleared before the path checks. A missing help location therefore
            // leaves it empty with _HasBeenUpdated unchanged, so the next call scans again.
            WorkflowsForLanguage.Clear();
            var helpDirectoryPath = _SettingsService.HelpLocation?.Value;
            if (string.IsNullOrWhiteSpace(helpDirectoryPath)) return;
            DirectoryInfo helpDirectory = new(helpDirectoryPath);
            if (!helpDirectory.Exists) return;
            // The search covers the whole tree, so workflows folders at any depth are found.
            var workflowDirectories = helpDirectory.GetDirectories("workflows", SearchOption.AllDirectories);
            Regex regex = LanguageIdentifierRegex();
            foreach (var workflowDirectory in workflowDirectories)
            {
                var match = regex.Match(workflowDirectory.FullName);
                if (!match.Success)
                {
                    continue;
                }
                var languageId = match.Groups[1].Value;
                var workFlows = await FindWorkflows(languageId, workflowDirectory);
                // Only the first workflows folder found for a language ID is kept.
                WorkflowsForLanguage.TryAdd(languageId, workFlows);
            }
            _HasBeenUpdated = true;
        }
        finally
        {
            _UpdateSemaphore.Release();
        }
    }

    /// <summary>
    /// The character classes accept slash, backslash or a pipe as separators. For
    /// C:\docs\html\en\workflows the group captures en, and a path with no word segment between
    /// separators after html is skipped.
    /// </summary>
    [GeneratedRegex(".*?html[\\/|\\\\](\\w+)[\\/|\\\\].*")]
    private static partial Regex LanguageIdentifierRegex();

    private static async Task<WorkflowLanguageGroup> FindWorkflows(string languageId, DirectoryInfo workflowDirectory)
    {
        WorkflowLanguageGroup group = new()
        {
            Language = languageId
        };
        // Files in subfolders of the workflows folder are included as well.
        FileInfo[] workflowFiles = workflowDirectory.GetFiles("*.html", SearchOption.AllDirectories);
        ConcurrentBag<Workflow> results = [];
        // All files are finished before the loop below runs. The bag holds its items in no fixed
        // order, so the order of the group's list can differ between scans.
        await Parallel.ForEachAsync(workflowFiles, (workflowFile, _) => BuildWorkflowFromFile(results, workflowFile));
        var directoryUri = new Uri(workflowDirectory.FullName);
        foreach (var result in results)
        {
            var fileUri = new Uri(result.AbsolutePath);
            // The directory URI has no trailing slash, so its last segment is treated as a file.
            // For example, .../workflows/a/b.html relative to .../workflows becomes
            // workflows/a/b.html, with forward slashes.
            var relativeUri = directoryUri.MakeRelativeUri(fileUri);
            result.RelativePath = relativeUri.OriginalString;
            group.Workflows.Add(result);
        }
        return group;
    }

    /// <summary>
    /// Only direct children are walked, from the document to html to head, with names compared
    /// ignoring case. A file whose html or head element is missing or nested elsewhere adds
    /// nothing.
    /// </summary>
    private static async ValueTask BuildWorkflowFromFile(ConcurrentBag<Workflow> results, FileInfo workflowFile)
    {
        HtmlDocument htmlDocument = new();
        htmlDocument.Load(workflowFile.FullName);
        var root = htmlDocument.DocumentNode;
        if (!root.HasChildNodes) return;
        var htmlNode = root.ChildNodes.FirstOrDefault(x => x.Name.EqualsInvariant("html"));
        if (htmlNode == null) return;
        if (!htmlNode.HasChildNodes) return;
        var headNode = htmlNode.ChildNodes.FirstOrDefault(x => x.Name.EqualsInvariant("head"));
        if (headNode == null) return;
        var metaNodes = headNode.ChildNodes.Where(x => x.Name.EqualsInvariant("meta"));
        List<HtmlMetaData> metaNodesWithContent = [.. metaNodes.GetNamedMetaContent()];
        // Without a name the file is not a workflow. Description, keywords and group are optional
        // and stay unset when they are absent.
        if (!TryGetNamedMetaData(metaNodesWithContent, "name", out var name)) return;
        Workflow workflow = new()
        {
            Name = name,
            AbsolutePath = workflowFile.FullName
        };
        if (TryGetNamedMetaData(metaNodesWithContent, "description", out var description)) workflow.Description = description;
        if (TryGetNamedMetaData(metaNodesWithContent, "keywords", out var keywords)) workflow.Keywords = keywords;
        if (TryGetNamedMetaData(metaNodesWithContent, "group", out var group)) workflow.Group = group;
        results.Add(workflow);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Takes the first entry whose name matches ignoring case, so later duplicates are never
    /// consulted.
    /// </summary>
    private static bool TryGetNamedMetaData(List<HtmlMetaData> metaNodes, string name, [NotNullWhen(true)] out string? value)
    {
        value = null;
        var foundNode = metaNodes.FirstOrDefault(x => x.Name.EqualsInvariant(name));
        if (foundNode == null) return false;
        value = foundNode.Content;
        return !string.IsNullOrWhiteSpace(value);
    }
}

public record HtmlMetaData(string Name, string Content);

public static class WorkflowServiceExtensions
{
    public static IEnumerable<HtmlMetaData> GetNamedMetaContent(this IEnumerable<HtmlNode> metaNodes)
    {
        // Missing attributes default to empty strings, so they drop out in the Where filter
        // together with whitespace-only values.
        return metaNodes.Select(x => new HtmlMetaData(x.GetAttributeValue("name", ""), x.GetAttributeValue("content", ""))).Where(x => !string.IsNullOrWhiteSpace(x.Name) && !string.IsNullOrWhiteSpace(x.Content));
    }

    public static bool EqualsInvariant(this string s1, string s2) => s1.Equals(s2, Invariant());
    /// <summary>
    /// Uses the invariant culture and ignores case, so HEAD matches head.
    /// </summary>
    public static StringComparison Invariant() => StringComparison.InvariantCultureIgnoreCase;
}
