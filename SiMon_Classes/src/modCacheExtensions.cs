using System.Collections.Generic;
using System.Linq;

namespace SiMon_Classes
{
    public static class modCacheExtensions
    {
        public static clsMacroVorlage Find(ICollection<clsMacroVorlage> collection, string sname)
        {
            return FindByIdentifier(collection, sname);
        }

        public static clsMacro Find(ICollection<clsMacro> collection, string sname)
        {
            return FindByIdentifier(collection, sname);
        }

        /// <summary>
/// Finds an item in the collection by identifier.
/// </summary>
        /// <param name="collection">The original cached collection.</param>
        /// <param name="identifier">The identifier of the item to find.</param>
        public static T FindByIdentifier<T>(ICollection<T> collection, string identifier) where T : IDevOpsChangeable<T> => collection.FirstOrDefault(x => string.Equals(x.GetIdentifier(), identifier));
    }
}
