/*
 * Offers the available localisations and reads the stored one, falling back to the default
 * (English) when nothing is stored.
 */
using System.Globalization;
using SiMon_Classes;
using SiMon_Common.Models;

namespace SiMon_Common.Interfaces.Services;

public interface ILocalisationService
{
    Dictionary<LocalisationType, LocalisationHelper> AvailableLocalisations { get; }

    LocalisationHelper MatchLocalisationString(string key);
    Task<CultureInfo> GetStoredCultureInfo();
    Task<LocalisationHelper> GetStoredLocalisationHelper();
    Task<LocalisationType> GetStoredLocalisationType();
    Task<string> GetStoredLocalisationIdentifier();
    CultureInfo GetDefaultCultureInfo();
    LocalisationType GetDefaultLocalisation();
    LocalisationHelper GetDefaultLocalisationHelper();
    string GetDefaultLocalisationIdentifier();
}
