/*
 * Describes one available localisation by description, identifier and type. It builds a
 * CultureInfo from the identifier on first request and returns that same instance on later calls.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using System.Globalization;

namespace SiMon_Common.Models;
public class LocalisationHelper : ObservableObject
{
    public string Description { get; }
    public string LocalisationIdentifier { get; }
    public LocalisationType LocalisationType { get; }
    public bool IsDefault { get; }

    /// <summary>
    /// Empty until the first CreateCultureInfo call; not observable.
    /// </summary>
    private CultureInfo? _CachedCultureInfo = null;

    public LocalisationHelper(string description, string localisationIdentifier, LocalisationType type, bool isDefault = false)
    {
        Description = description;
        LocalisationIdentifier = localisationIdentifier;
        LocalisationType = type;
        IsDefault = isDefault;
    }

    public CultureInfo CreateCultureInfo()
    {
        // If the CultureInfo constructor throws for this identifier, nothing is cached and the
        // next call tries again.
        return _CachedCultureInfo ??= new CultureInfo(LocalisationIdentifier);
    }
}
