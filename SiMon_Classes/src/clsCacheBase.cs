/*
 * Base for cache classes, holding observable collections of macro templates and macros and a
 * string-keyed clsObservableConcurrentDictionary of data configurations. The protected constructor
 * creates all three empty, so derived caches start with non-null collections; the fields stay
 * public and can be reassigned.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace SiMon_Classes
{
    /// <summary>
    /// Basisklasse für die Cache-Architektur
    /// </summary>
    public abstract class clsCacheBase
    {
        public ObservableCollection<clsMacroVorlage> CachedMacroVorlagen;
        public ObservableCollection<clsMacro> CachedMacros;
        public clsObservableConcurrentDictionary<string, clsDataKonfig> NewDKCacheDictionary;

        protected clsCacheBase()
        {
            CachedMacroVorlagen = new ObservableCollection<clsMacroVorlage>();
            CachedMacros = new ObservableCollection<clsMacro>();
            NewDKCacheDictionary = new clsObservableConcurrentDictionary<string, clsDataKonfig>();
        }

    }
}
