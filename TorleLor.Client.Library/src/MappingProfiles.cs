/*
 * Registers AutoMapper conversions between the transfer DTOs and the client and editor models.
 * Most maps rely on AutoMapper's matching of equal member names, and explicit rules are added only
 * where names or types differ.
 */
using AutoMapper;
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library;

public class MappingProfiles : Profile
{
    public MappingProfiles()
    {
        CreateMap<AllSimulationStatusDto, AllSimulationStatusItems>();

        CreateMap<SimulationStatusDto, SimulationStatusEntry>()
            .ForMember(x => x.SimulationStartTime, config => config.MapFrom(x => x.StartTime))
            .ForMember(x => x.SimulationTimeframe, config => config.MapFrom(x => x.Timeframe))
            .ForMember(x => x.Status, config => config.MapFrom(x => (TorleLor.Shared.Enums.SimulationStatus)x.Status));

        // The DTO is built through its constructor, so the differently named page properties are
        // bound to constructor parameters; nameof keeps those parameter names in step with the
        // DTO.
        CreateMap<EditorPage, EditorPageDto>()
            .ForCtorParam(nameof(EditorPageDto.ID), config => config.MapFrom(x => x.PageId))
            .ForCtorParam(nameof(EditorPageDto.Header), config => config.MapFrom(x => x.PageHeader))
            .ForCtorParam(nameof(EditorPageDto.Description), config => config.MapFrom(x => x.PageDescription))
            .ForCtorParam(nameof(EditorPageDto.EditorItemCache), config => config.MapFrom(x => x.LoadedCache));

        // The reverse direction is configured separately because the model uses settable members
        // with different names.
        CreateMap<EditorPageDto, EditorPage>()
            .ForMember(x => x.PageId, config => config.MapFrom(x => x.ID))
            .ForMember(x => x.PageHeader, config => config.MapFrom(x => x.Header))
            .ForMember(x => x.PageDescription, config => config.MapFrom(x => x.Description))
            .ForMember(x => x.LoadedCache, config => config.MapFrom(x => x.EditorItemCache));

        CreateMap<SimulationDto, SimulationInfo>();
        CreateMap<SimulationModelDto, SimulationModelInfo>();
        // MetaData is filled by decompressing the template's MetaInformation string; the other
        // members map by name.
        CreateMap<SimulationModelWithEditorDataDto, SimulationModelInfo>()
            .ForMember(x => x.MetaData, config => config.MapFrom(x => modWebsocket.DecompressString(x.TemplateData.MetaInformation)));
        
        // Editor Mappings
        CreateMap<EditorItemCacheDTO, EditorItemCache>().ReverseMap();
        CreateMap<MacroItemDTO, MacroItemData>().ReverseMap();
        CreateMap<IOItemDTO, IOItemData>().ReverseMap();
        CreateMap<ConnectionItemDTO, ConnectionItemData>().ReverseMap();
        CreateMap<ExtendedConnectionItemDTO, ExtendedConnectionItemData>().ReverseMap();
        CreateMap<AnnotationItemDTO, AnnotationItemData>().ReverseMap();
        CreateMap<DataKonfigItemDTO, DataKonfigItemData>().ReverseMap();

        CreateMap<EditorPage, EditorPageForCreationDTO>()
            .ForCtorParam(nameof(EditorPageForCreationDTO.Header), config => config.MapFrom(x => x.PageHeader))
            .ForCtorParam(nameof(EditorPageForCreationDTO.Description), config => config.MapFrom(x => x.PageDescription));
        
        CreateMap<DataReaderDTO, DataSource>();
    }
}
