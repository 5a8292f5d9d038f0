/*
 * Immutable triple naming a schema, the text it replaces and its include type.
 */
using SiMon_Classes;

namespace SiMon_Common.Models;

public class IncludeData
{
    public string SchemaName { get; }
    public string Replaces { get; }
    public IncludeType IncludeType { get; }

    public IncludeData(string schemaName, string replaces, IncludeType includeType)
    {
        SchemaName = schemaName;
        Replaces = replaces;
        IncludeType = includeType;
    }
}
