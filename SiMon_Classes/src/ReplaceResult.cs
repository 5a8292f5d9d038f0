namespace SiMon_Classes;

/// <summary>
/// Result of the replace runs of <see cref="IXamlReplacer"/>.
/// </summary>
public class ReplaceResult
{
}
