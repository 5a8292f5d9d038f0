/*
 * Declares an empty internal model and a parameterless subclass of clsCacheBase.
 */
using SiMon_Classes;

namespace TorleLor.Editor.Models
{
    internal class DataModel
    {
        public DataModel() { }
    }

    public class DummyCache : clsCacheBase
    {
        public DummyCache()
        {
        }
    }
}
