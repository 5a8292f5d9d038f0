/*
 * Tests that the embedded help is written out to disk with working relative links, and unit-tests
 * the placeholder rewriting and node writing behind that extraction. ExtractedHelp is an xUnit
 * class fixture: its constructor extracts once into a fresh temporary folder that both
 * HelpExtractionTests facts share, and Dispose removes that folder afterwards. HelpRuleTests
 * builds small DirectoryNode and FileNode trees by hand and feeds them to ResourceReplacer and
 * NodeWriter with an in-memory IResourceReader. Every relative link is resolved from the page's
 * own folder, so the expected prefixes depend on the level recorded for each node.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using TorleLor.Help;
using TorleLor.Help.Utility;

namespace TorleLor.Tests.Help;

public sealed class ExtractedHelp : IDisposable
{
    /// <summary>
    /// A GUID in N format (32 hex digits, no dashes) gives each fixture instance its own folder, so
    /// separate runs do not share extracted files.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "torlelor-help-" + Guid.NewGuid().ToString("N"));

    // The way the settings service extracts the help on start.
    public ExtractedHelp() => new ResourceExtractor().ExtractTo(Root);

    public void Dispose()
    {
        // The recursive delete removes everything extracted; the existence check keeps Dispose
        // from throwing if extraction stopped before the folder was created.
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
    }
}

/// <summary>
/// xUnit creates ExtractedHelp once for all tests in this class and passes it in, so both facts
/// read the same extracted tree and must not change it.
/// </summary>
public class HelpExtractionTests(ExtractedHelp help) : IClassFixture<ExtractedHelp>
{
    [Fact]
    public void ExtractTo_WritesPagesAndResources_WithLinksResolvingFromEachPageFolder()
    {
        // GetFullPath collapses segments such as html/../resources, so paths resolved from
        // relative links can be compared as plain strings.
        string Full(params string[] parts) => Path.GetFullPath(Path.Combine([help.Root, .. parts]));
        string css = Full("resources", "css", "help.css");
        string index = Full("html", "index.html");
        string workflow = Full("html", "en", "workflows", "first-simulation.html");

        Assert.True(File.Exists(css));
        foreach (var folder in new[] { "scripts", "images", "videos" })
            Assert.True(Directory.Exists(Full("resources", folder)));

        // index.html sits one folder below Root and the workflow page three, so checking both
        // shows the stylesheet link climbs the right number of levels from each depth.
        foreach (var page in new[] { index, workflow })
        {
            string html = File.ReadAllText(page);
            // A leftover double brace means a placeholder such as {{css}} was not replaced during
            // extraction.
            Assert.DoesNotContain("{{", html);
            // The captured href is relative to the page, so it is combined with the page's own
            // folder before it is compared with the real css path.
            string stylesheet = Regex.Match(html, "<link rel=\"stylesheet\" href=\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal(css, Path.GetFullPath(Path.Combine(Path.GetDirectoryName(page)!, stylesheet)));
        }

        // The first anchor in index.html is taken as the link to the workflow page, so that link
        // must come before any other <a href> on the page.
        string workflowLink = Regex.Match(File.ReadAllText(index), "<a href=\"([^\"]+)\"").Groups[1].Value;
        Assert.Equal(workflow, Path.GetFullPath(Path.Combine(Path.GetDirectoryName(index)!, workflowLink)));
    }

    [Fact]
    public void ExtractedWorkflowPage_CarriesTheMetaTagsTheWorkflowListReads()
    {
        // The workflow list scans every "workflows" folder below html/<language>/ and reads the
        // name, description, keywords and group meta tags directly under html > head.
        var workflowDirectory = Assert.Single(new DirectoryInfo(help.Root).GetDirectories("workflows", SearchOption.AllDirectories));
        // The capture is the folder directly below html, e.g. .../html/en/workflows gives en, so
        // the single workflows folder must sit under the English folder.
        Assert.Equal("en", Regex.Match(workflowDirectory.FullName, @".*?html[\/|\\](\w+)[\/|\\].*").Groups[1].Value);

        // Exactly one html page must exist anywhere below workflows; Assert.Single fails on zero
        // or on several.
        var page = Assert.Single(workflowDirectory.GetFiles("*.html", SearchOption.AllDirectories));
        // XDocument.Load parses the page as XML, so this test only passes if the page is
        // well-formed XML with closed tags and quoted attributes.
        var head = XDocument.Load(page.FullName).Root!.Element("head")!;
        // Only meta elements with a name attribute count; ToDictionary throws on a repeated name,
        // and a missing content becomes null, which IsNullOrWhiteSpace then rejects.
        var meta = head.Elements("meta").Where(x => x.Attribute("name") != null)
            .ToDictionary(x => (string)x.Attribute("name")!, x => (string?)x.Attribute("content"));

        // Indexing throws KeyNotFoundException when a tag is absent, which also fails the test.
        Assert.Equal("Run a first simulation", meta["name"]);
        foreach (var name in new[] { "description", "keywords", "group" })
            Assert.False(string.IsNullOrWhiteSpace(meta[name]));
    }
}

public class HelpRuleTests
{
    private static DirectoryNode Folder(string name, int level, string relativePath) =>
        new() { Name = name, LevelRelativeToRoot = level, PathRelativeToRoot = relativePath };

    /// <summary>
    /// Builds a resources folder at level 1 with the named subfolders at level 2; the writer test
    /// reaches the images subfolder through the Images property of the ResourceNodes built here.
    /// </summary>
    private static ResourceNodes Resources(params string[] folders)
    {
        var root = Folder("resources", 1, "resources");
        root.Nodes.AddRange(folders.Select(x => Folder(x, 2, "resources/" + x)));
        return new ResourceNodes(root);
    }

    [Fact]
    public void Replacer_RewritesEachPlaceholderOneLevelUpPerFolder_AndNeedsAllFourFolders()
    {
        // Level 2 places the page two folders below the output root, so each placeholder becomes
        // ../../ followed by that resource folder's relative path.
        var page = new FileNode { Filename = "p.html", LevelRelativeToRoot = 2 };
        var replaced = new ResourceReplacer().ApplyAll(page, "{{css}}|{{scripts}}|{{images}}|{{videos}}",
            Resources("css", "scripts", "images", "videos"));
        Assert.Equal("../../resources/css|../../resources/scripts|../../resources/images|../../resources/videos", replaced);

        // With videos absent the replacer throws InvalidOperationException even though the text
        // only uses {{css}}, so all four folders must exist before any page is rewritten.
        Assert.Throws<InvalidOperationException>(() =>
            new ResourceReplacer().ApplyAll(page, "{{css}}", Resources("css", "scripts", "images")));
    }

    /// <summary>
    /// Content is looked up by resource name in a dictionary, so an unknown name throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    private sealed class MemoryReader(Dictionary<string, string> content) : IResourceReader
    {
        public string? ReadResourceContent(string resourceName) => content[resourceName];
        /// <summary>
        /// ASCII bytes let the test read a binary-written file back as text and compare it.
        /// </summary>
        public byte[]? ReadResourceContentAsBytes(string resourceName) => Encoding.ASCII.GetBytes(content[resourceName]);
    }

    [Fact]
    public void Writer_CopiesMediaUnchanged_RewritesText_AndSkipsBlankText()
    {
        // The png holds placeholder text so that an unchanged copy shows media are written as
        // bytes without any replacement.
        var reader = new MemoryReader(new()
        {
            ["p.logo.png"] = "{{css}}",
            ["p.page.html"] = "<img src=\"{{images}}/logo.png\">",
            ["p.blank.html"] = "  ",
        });
        var pages = Folder("html", 1, "html");
        // Pages at level 1 get a single ../ prefix; the whitespace-only page must produce no file
        // at all.
        pages.Nodes.Add(new FileNode { ResourceFile = "p.page.html", Filename = "page.html", LevelRelativeToRoot = 1 });
        pages.Nodes.Add(new FileNode { ResourceFile = "p.blank.html", Filename = "blank.html", LevelRelativeToRoot = 1 });
        var resources = Resources("css", "scripts", "images", "videos");
        resources.Images!.Nodes.Add(new FileNode { ResourceFile = "p.logo.png", Filename = "logo.png", LevelRelativeToRoot = 2 });

        string target = Path.Combine(Path.GetTempPath(), "torlelor-help-" + Guid.NewGuid().ToString("N"));
        try
        {
            // WriteNodes writes both trees below target by their relative paths, giving
            // html/page.html and resources/images/logo.png.
            new NodeWriter(new ResourceManager(), new ResourceReplacer(), reader).WriteNodes(target, pages, resources);

            Assert.Equal("{{css}}", File.ReadAllText(Path.Combine(target, "resources", "images", "logo.png")));
            Assert.Equal("<img src=\"../resources/images/logo.png\">", File.ReadAllText(Path.Combine(target, "html", "page.html")));
            Assert.False(File.Exists(Path.Combine(target, "html", "blank.html")));
        }
        finally
        {
            // Runs in finally so the temporary folder is removed even when an assertion fails.
            if (Directory.Exists(target)) Directory.Delete(target, true);
        }
    }
}
