namespace SiMon_Classes
{
    /// <summary>
    /// One value entry of a <see cref="clsSchema"/> (see <see cref="clsSchema.Werte"/>).
    /// </summary>
    public class clsSchemaDetail
    {
    }
}
