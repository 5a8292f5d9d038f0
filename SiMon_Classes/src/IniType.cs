namespace SiMon_Classes
{
    /// <summary>
    /// Contains all recognised <see href="SiMon host ini types"></see> (inis and jsons)
    /// <para><seealso cref="HostConfigTypes"/></para>
    /// </summary>
    public enum IniType
    {
        unknown, ini, json
    }
}
