namespace SiMon_Classes
{
    /// <summary>
    /// A stored visualisation schema (XAML) of the configuration; the editor's cache keeps the
    /// schemas as a list (ICacheService.Schemas).
    /// </summary>
    public class clsSchemaXAML
    {
    }
}
