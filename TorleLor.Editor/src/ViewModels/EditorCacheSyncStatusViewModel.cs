/*
 * Turns an item-finder result into three bindable lists of macros: those found at one location, at
 * several, or at none. Each entry also shows whether the macro is active. The constructor first
 * builds a name-to-active lookup from the cache's macros. It then projects each category of the
 * result into display helpers that read that lookup, and copies each category's size into a count
 * property. The SetView command only switches which of the three lists is current.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Classes;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorleLor.Editor.ViewModels
{
    public partial class EditorCacheSyncStatusViewModel : ObservableObject
    {
        private readonly clsCacheBase _SimonCache;
        private readonly EditorItemFinderResult _Result;
        /// <summary>
        /// Keyed by macro sName; filled once in the constructor and only read afterwards.
        /// </summary>
        private readonly IDictionary<string, bool> _MacroActiveStatus;
        [ObservableProperty]
        private EditorCacheSyncViews _CurrentView;

        [ObservableProperty]
        private ObservableCollection<MacroOneLocationDisplayHelper> _MacrosWithOneLocationView;
        [ObservableProperty]
        private ObservableCollection<MacroMultipleLocationDisplayHelper> _MacrosWithMultipleLocationsView;
        [ObservableProperty]
        private ObservableCollection<MacroNoLocationDisplayHelper> _MacrosWithNoLocationView;

        [ObservableProperty]
        private int _MacrosWithSingleLocationCount;
        [ObservableProperty]
        private int _MacrosWithMultipleLocationsCount;
        [ObservableProperty]
        private int _MacrosWithNoLocationCount;

        public EditorCacheSyncStatusViewModel(clsCacheBase simonCache, EditorItemFinderResult result)
        {
            _SimonCache = simonCache;
            _Result = result;
            // This must run before the projections below. The ObservableCollection constructor
            // enumerates the lazy Select at once, and each element calls IsMacroActive, which
            // reads this dictionary.
            _MacroActiveStatus = CreateMacroActiveDictionary(simonCache);

            MacrosWithOneLocationView = new ObservableCollection<MacroOneLocationDisplayHelper>(TransformMacrosWithSingleLocation(result));
            MacrosWithMultipleLocationsView = new ObservableCollection<MacroMultipleLocationDisplayHelper>(TransformMacrosWithMultipleLocation(result));
            MacrosWithNoLocationView = new ObservableCollection<MacroNoLocationDisplayHelper>(TransformMacrosWithNoLocation(result));

            // The counts are taken from the same result collections the lists were built from, so
            // each count equals its list's length.
            MacrosWithSingleLocationCount = result.CachedMacrosWithSingleLocations.Count;
            MacrosWithMultipleLocationsCount = result.CachedMacrosWithMultipleLocations.Count;
            MacrosWithNoLocationCount = result.CachedMacrosWithoutLocation.Count;
        }

        /// <summary>
        /// The toolkit generates a SetViewCommand from this method, so the view can pass the view
        /// to show as the command parameter.
        /// </summary>
        [RelayCommand]
        private void SetView(EditorCacheSyncViews view) => CurrentView = view;

        private IEnumerable<MacroOneLocationDisplayHelper> TransformMacrosWithSingleLocation(EditorItemFinderResult result)
        {
            // A missing value, page or page header all fall back to "Unknown location", so the
            // list always shows some text.
            return result.CachedMacrosWithSingleLocations.Select(x => new MacroOneLocationDisplayHelper()
            {
                SName = x.Key.Macro.sName,
                Location = x.Value?.Page?.PageHeader ?? "Unknown location",
                MacroType = x.Key.MacroType,
                IsActive = IsMacroActive(x.Key.Macro.sName)
            });
        }

        private IEnumerable<MacroMultipleLocationDisplayHelper> TransformMacrosWithMultipleLocation(EditorItemFinderResult result)
        {
            return result.CachedMacrosWithMultipleLocations.Select(x => new MacroMultipleLocationDisplayHelper()
            {
                SName = x.Key.Macro.sName,
                Locations = x.Value.Select(y => y.Page?.PageHeader ?? "Unknown location").ToList(),
                MacroType = x.Key.MacroType,
                IsActive = IsMacroActive(x.Key.Macro.sName)
            });
        }

        private IEnumerable<MacroNoLocationDisplayHelper> TransformMacrosWithNoLocation(EditorItemFinderResult result)
        {
            return result.CachedMacrosWithoutLocation.Select(x => new MacroNoLocationDisplayHelper()
            {
                SName = x.Macro.sName,
                MacroType = x.MacroType,
                IsActive = IsMacroActive(x.Macro.sName)
            });
        }

        private IDictionary<string, bool> CreateMacroActiveDictionary(clsCacheBase cache)
            => cache.CachedMacros.ToDictionary(x => x.sName, x => x.istAktiv != 0);

        private bool IsMacroActive(string sname)
            => _MacroActiveStatus.TryGetValue(sname, out bool a) && a;
    }

    public partial class MacroOneLocationDisplayHelper : ItemDisplayHelper
    {
        [ObservableProperty]
        private bool _IsActive;

        [ObservableProperty]
        private EditorMacroType _MacroType;

        /// <summary>
        /// Starts as an empty string so bindings never see null before the constructor assigns it.
        /// </summary>
        [ObservableProperty]
        private string _SName = string.Empty;

        [ObservableProperty]
        private string _Location = string.Empty;
    }

    public partial class MacroMultipleLocationDisplayHelper : ItemDisplayHelper
    {
        [ObservableProperty]
        private bool _IsActive;

        [ObservableProperty]
        private EditorMacroType _MacroType;

        [ObservableProperty]
        private string _SName = string.Empty;

        /// <summary>
        /// Each instance starts with its own empty list.
        /// </summary>
        [ObservableProperty]
        private List<string> _Locations = new List<string>();
    }

    public partial class MacroNoLocationDisplayHelper : ItemDisplayHelper
    {
        [ObservableProperty]
        private bool _IsActive;

        [ObservableProperty]
        private EditorMacroType _MacroType;

        [ObservableProperty]
        private string _SName = string.Empty;
    }
}
