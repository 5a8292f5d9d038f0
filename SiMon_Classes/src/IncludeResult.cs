namespace SiMon_Classes
{
    /// <summary>
    /// One include found in a schema: the name of the schema to include and the replace tag given
    /// with it ("" when none was given).
    /// </summary>
    public class IncludeResult
    {
        public IncludeResult(string includeSchemaName, string replaceTag)
        {
            IncludeSchemaName = includeSchemaName;
            ReplaceTag = replaceTag;
        }

        public string IncludeSchemaName { get; }

        public string ReplaceTag { get; }
    }
}
