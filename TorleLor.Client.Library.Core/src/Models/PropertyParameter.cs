/*
 * Abstract observable model for one model-configuration property, holding its name, type, role and
 * metadata through the toolkit's generated properties and commands. Assigning a new MetaData list
 * fills Unit and Description from its entries. ToggleMetaData opens or closes the metadata panel
 * only when that list has entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Models
{
    public abstract partial class PropertyParameter : ObservableObject
    {
        [ObservableProperty] private string _Name = string.Empty;
        [ObservableProperty] private Type _Type;
        [ObservableProperty] private string _ReadableType = string.Empty;
        /// <summary>
        /// The role that IsInput, IsConfig and IsOutput each compare against.
        /// </summary>
        [ObservableProperty] private ModelConfigurationPropertyType _PropertyType;

        [ObservableProperty] private bool _ValueHasChanged;

        [ObservableProperty] private bool _HasUnit = false;
        [ObservableProperty] private bool _HasDescription = false;
        [ObservableProperty] private string _Unit = string.Empty;
        [ObservableProperty] private string _Description = string.Empty;

        [ObservableProperty] private bool _ShowMetaData;
        /// <summary>
        /// The initial empty list does not run OnMetaDataChanged; only assigning a new list through
        /// MetaData does, so adding to the list in place leaves Unit and Description unchanged.
        /// </summary>
        [ObservableProperty] private List<PropertyMetaData> _MetaData = new List<PropertyMetaData>();

        public bool HasMetaData => MetaData.Count > 0;
        public bool IsInput => PropertyType == ModelConfigurationPropertyType.Input;
        public bool IsConfig => PropertyType == ModelConfigurationPropertyType.Configuration;
        public bool IsOutput => PropertyType == ModelConfigurationPropertyType.Output;

        /// <summary>
        /// Copies the "Unit" and "Description" entries into their own properties. Flags are only
        /// ever set, never cleared, so a later list without a unit keeps the old one.
        /// </summary>
        partial void OnMetaDataChanged(List<PropertyMetaData> oldValue, List<PropertyMetaData> newValue)
        {
            foreach (PropertyMetaData metaData in newValue)
            {
                // Names are matched exactly and case-sensitively; with two Unit entries, say m
                // then s, the later one wins and Unit ends as s.
                if (metaData.Description == "Unit")
                {
                    HasUnit = true;
                    Unit = metaData.Value;
                    continue;
                }

                if (metaData.Description == "Description")
                {
                    HasDescription = true;
                    Description = metaData.Value;
                    continue;
                }
            }
        }

        /// <summary>
        /// Generates a ToggleMetaDataCommand for the view to bind to.
        /// </summary>
        [RelayCommand]
        private void ToggleMetaData()
        {
            // Nothing to show without metadata, so the panel cannot be opened.
            if (!HasMetaData)
            {
                return;
            }

            ShowMetaData = !ShowMetaData;
        }
    }
}
