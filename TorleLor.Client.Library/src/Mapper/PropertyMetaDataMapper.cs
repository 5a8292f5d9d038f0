/*
 * Rebuilds client metadata items from transfer objects, one item per DTO, copying Description and
 * Value. It is the reverse of the metadata mapping used when configurations are sent.
 */
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Mapper
{
    public static class PropertyMetaDataMapper
    {
        public static List<Models.PropertyMetaData> ToMetaData(this List<PropertyMetaDataDto> dtos)
        {
            return dtos.ConvertAll(x => x.ToMetaData());
        }

        public static Models.PropertyMetaData ToMetaData(this PropertyMetaDataDto dto)
        {
            return new Models.PropertyMetaData { Description = dto.Description, Value = dto.Value, };
        }
    }
}
