using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Models;
using SiMon_Classes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace SiMon_Common.Services
{
    /// <summary>
    /// Offers localisation resources and methods
    /// </summary>
    public sealed class LocalisationService : ILocalisationService
    {
        private readonly ILocalStorageService _LocalStorageService;

        /// <summary>
        /// Creates a new instance of this object
        /// </summary>
        /// <param name="localStorageService">Will be used to retrieve stored localisation settings</param>
        /// <exception cref="ArgumentNullException"></exception>
        public LocalisationService(ILocalStorageService localStorageService)
        {
            _LocalStorageService = localStorageService ?? throw new ArgumentNullException(nameof(localStorageService));
            // Built once per instance, so the set of languages is fixed for the service's
            // lifetime.
            AvailableLocalisations = CreateLocalisations();
        }

        public Dictionary<LocalisationType, LocalisationHelper> AvailableLocalisations { get; }

        /// <summary>
        /// Create the avialable localisations.
        /// </summary>
        /// <returns><see langword="Dictionary"/> with a <see cref="LocalisationType"/> identifier as the key and a <see cref="LocalisationHelper"/> object as the the value</returns>
        private static Dictionary<LocalisationType, LocalisationHelper> CreateLocalisations()
        {
            // Keys and each helper's LocalisationType must agree, since lookups go by key and
            // callers read the type from the value.
            return new Dictionary<LocalisationType, LocalisationHelper>()
            {
                { LocalisationType.English, new LocalisationHelper("English", "en-US", LocalisationType.English, true) },
                { LocalisationType.German, new LocalisationHelper("Deutsch/German", "de-DE", LocalisationType.German, false) }
            };
        }

        /// <summary>
        /// Attempts to match the given <paramref name="key"/> to a <see cref="LocalisationHelper"/>
        /// </summary>
        /// <param name="key">Used to match the correct <see cref="LocalisationHelper"/></param>
        /// <returns>The first <see cref="LocalisationHelper"/> that matches the given key, or null if none match</returns>
        public LocalisationHelper MatchLocalisationString(string key)
        {
            var source = AvailableLocalisations;
            // Compares the enum description of each key with the stored text, case-sensitive; with
            // no match FirstOrDefault gives a default pair, so the result is null.
            return source.FirstOrDefault(x => string.Equals(x.Key.GetEnumDescription(), key)).Value;
        }

        /// <summary>
        /// Retrieves the last stored <see cref="CultureInfo"/> from the storage,
        /// or returns a default if none was stored
        /// </summary>
        /// <returns>The stored or default <see cref="CultureInfo"/></returns>
        public async Task<CultureInfo> GetStoredCultureInfo()
        {
            var helper = await GetStoredLocalisationHelper();
            // Throws if the stored value matched no localisation, because helper is then null.
            return helper.CreateCultureInfo();
        }

        /// <summary>
        /// Retrieves the last stored <see cref="LocalisationHelper"/> from the storage,
        /// or returns a default if none was stored
        /// </summary>
        /// <returns>The stored or default <see cref="LocalisationHelper"/></returns>
        public async Task<LocalisationHelper> GetStoredLocalisationHelper()
        {
            // The default identifier is passed as fallback so a first run without a stored setting
            // resolves to English.
            var resultValue = await _LocalStorageService.GetStoredStringSetting("Localisation", GetDefaultLocalisationIdentifier());
            // A stored value that matches no available localisation yields null here.
            return MatchLocalisationString(resultValue);
        }

        /// <summary>
        /// Retrieves the last stored <see cref="LocalisationType"/> from the storage,
        /// or returns a default if none was stored
        /// </summary>
        /// <returns>The stored or default <see cref="LocalisationType"/></returns>
        public async Task<LocalisationType> GetStoredLocalisationType()
        {
            var storedLocalisation = await GetStoredLocalisationHelper();
            // Same null case as GetStoredCultureInfo when the stored value is unknown.
            return storedLocalisation.LocalisationType;
        }

        /// <summary>
        /// Retrieves the last stored <see cref="LocalisationHelper.LocalisationIdentifier"/> from the storage,
        /// or returns a default if none was stored
        /// </summary>
        /// <returns>The stored or default <see cref="LocalisationHelper.LocalisationIdentifier"/></returns>
        public async Task<string> GetStoredLocalisationIdentifier()
        {
            var helper = await GetStoredLocalisationHelper();
            return helper.LocalisationIdentifier;
        }

        /// <summary>
        /// Creates the default <see cref="CultureInfo"/>
        /// </summary>
        /// <returns>The default <see cref="CultureInfo"/></returns>
        public CultureInfo GetDefaultCultureInfo()
        {
            var helper = GetDefaultLocalisationHelper();
            return helper.CreateCultureInfo();
        }

        /// <summary>
        /// Retrieves the default <see cref="LocalisationType"/>
        /// </summary>
        /// <returns>The default <see cref="LocalisationType"/></returns>
        public LocalisationType GetDefaultLocalisation()
        {
            return LocalisationType.English;
        }

        /// <summary>
        /// Retrieves the default <see cref="LocalisationHelper"/>
        /// </summary>
        /// <returns>The default <see cref="LocalisationHelper"/></returns>
        public LocalisationHelper GetDefaultLocalisationHelper()
        {
            // The default type must always be a key in AvailableLocalisations, or this indexer
            // throws.
            return AvailableLocalisations[GetDefaultLocalisation()];
        }

        /// <summary>
        /// Retrieves the default <see cref="LocalisationHelper.LocalisationIdentifier"/>
        /// </summary>
        /// <returns>The default <see cref="LocalisationHelper.LocalisationIdentifier"/></returns>
        public string GetDefaultLocalisationIdentifier()
        {
            // Uses the enum description so it compares equal in MatchLocalisationString.
            return GetDefaultLocalisation().GetEnumDescription();
        }
    }
}
