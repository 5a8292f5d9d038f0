/*
 * Pairs a CurrentAppTheme with a description and a default flag; it derives from ObservableObject,
 * but all properties are read-only and raise no notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;

namespace SiMon_Common.Models
{
    public class ThemeHelper : ObservableObject
    {
        public string Description { get; }
        public CurrentAppTheme Theme { get; }
        public bool IsDefault { get;  }

        public ThemeHelper(CurrentAppTheme theme, string description, bool isDefault = false) 
        {
            Theme = theme;
            Description = description;
            IsDefault = isDefault;
        }
    }
}
