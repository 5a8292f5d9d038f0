/*
 * Gives lists of configuration property DTOs an extension Add method, so collection initializers
 * can build each entry from a name and type.
 */
using SiMon_Common.DataStructures;

namespace TorleLor.Shared.DTO;

public static class ConfigurationPropertiesExtensions
{
    public static void Add(this List<ModelConfigurationPropertyDto> collection,
        string propertyName, SerializableType type,
        object predefinedValue = null, List<PropertyMetaDataDto> metaData = null)
    {
        // Every entry built here gets null as its last constructor argument.
        var item =
            new ModelConfigurationPropertyDto(propertyName, type, predefinedValue, metaData, null);
        collection.Add(item);
    }
}
