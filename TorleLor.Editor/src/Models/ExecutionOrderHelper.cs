/*
 * Adapts a macro item to IOrderableElement so ordering code can read and change its execution
 * priority. DisplayValue falls back to MacroSName when no DisplayName is set.
 */
using SiMon_Common.Interfaces;

namespace TorleLor.Editor.Models
{
    public class ExecutionOrderHelper : IOrderableElement
    {
        private readonly EditorItemCache _Cache;

        public ExecutionOrderHelper(EditorItemCache cache, MacroItemData data)
        {
            _Cache = cache;
            Data = data;
            DisplayValue = data.DisplayName ?? data.MacroSName;
        }

        public MacroItemData Data { get; }
        public string DisplayValue { get; }

        public int GetOrderValue()
        {
            return Data.ExecutionPriority;
        }

        public void SetOrderValue(int value)
        {
            // Writing the priority notifies the cache so its listeners see the change.
            Data.ExecutionPriority = value;
            _Cache.NotifyContentUpdated();
        }
    }
}
