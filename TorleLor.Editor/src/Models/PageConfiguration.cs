/*
 * JSON container whose "Pages" key holds the editor pages; the list starts empty.
 */
using Newtonsoft.Json;

namespace TorleLor.Editor.Models;

[JsonObject]

public class PageConfiguration
{
    [JsonProperty("Pages")]
    public List<EditorPage> Pages { get; set; } = [];

}
