using TorleLor.Shared.DTO;
using TorleLor.Shared.Entities;

namespace TorleLor.Interfaces;

/// <summary>
/// Performs mapping operations between simulation definition DTOs and entity models used across the system.
/// </summary>
public interface ISimulationDefinitionDataMappingService
{
	/// <summary>
	/// Converts a <see cref="SimulationDefinitionEntry"/> into its corresponding DTO representation.
	/// </summary>
	/// <param name="definition">The simulation definition entity.</param>
	/// <returns>The corresponding <see cref="SimulationDefinitionDTO"/> instance.</returns>
	SimulationDefinitionDTO ParseDefinitionEntityToDTO(SimulationDefinitionEntry definition);

	/// <summary>
	/// Converts a <see cref="SimulationDefinitionForUpdateDTO"/> into its entity representation.
	/// </summary>
	/// <param name="definition">The DTO containing updated simulation definition data.</param>
	/// <returns>The updated <see cref="SimulationDefinitionEntry"/> entity.</returns>
	SimulationDefinitionEntry ParseDefinitionDTOToEntity(SimulationDefinitionForUpdateDTO definition);

	/// <summary>
	/// Converts a <see cref="SimulationDefinitionForCreationDTO"/> into its entity representation.
	/// </summary>
	/// <param name="definition">The DTO containing new simulation definition data.</param>
	/// <returns>The created <see cref="SimulationDefinitionEntry"/> entity.</returns>
	SimulationDefinitionEntry ParseDefinitionDTOToEntity(SimulationDefinitionForCreationDTO definition);

	#region Editor Pages
	/// <summary>
	/// Converts a single <see cref="SimulationEditorPage"/> entity into its DTO representation.
	/// </summary>
	/// <param name="pageEntity">The editor page entity instance.</param>
	/// <returns>The corresponding <see cref="EditorPageDto"/> instance.</returns>
	EditorPageDto ParseEditorPageEntityToPageDTO(SimulationEditorPage pageEntity);

	/// <summary>
	/// Converts a single <see cref="EditorPageDto"/> instance into its entity representation.
	/// </summary>
	/// <param name="pageDTO">The editor page DTO instance.</param>
	/// <returns>The corresponding <see cref="SimulationEditorPage"/> entity instance.</returns>
	SimulationEditorPage ParseEditorPageDTOToEntity(EditorPageDto pageDTO);

	/// <summary>
	/// Converts an <see cref="AnnotationItemDataModel"/> entity into an <see cref="AnnotationItemDTO"/>.
	/// </summary>
	/// <param name="annotationEntity">The annotation entity to convert.</param>
	/// <returns>The corresponding annotation DTO.</returns>
	AnnotationItemDTO ParseAnnotationEntityToDTO(AnnotationItemDataModel annotationEntity);

	/// <summary>
	/// Converts an <see cref="AnnotationItemDTO"/> into an <see cref="AnnotationItemDataModel"/>.
	/// </summary>
	/// <param name="annotationDTO">The annotation DTO to convert.</param>
	/// <returns>The corresponding annotation entity.</returns>
	AnnotationItemDataModel ParseAnnotationDTOToEntity(AnnotationItemDTO annotationDTO);

	/// <summary>
	/// Converts a collection of annotation DTOs into entity representations.
	/// </summary>
	/// <param name="annotationDTO">The annotation DTOs to convert.</param>
	/// <returns>A list of annotation entities corresponding to the provided DTOs.</returns>
	List<AnnotationItemDataModel> ParseAnnotationDTOToEntity(List<AnnotationItemDTO> annotationDTO);

	/// <summary>
	/// Converts an <see cref="InputIOItemDataModel"/> entity into an <see cref="IOItemDTO"/>.
	/// </summary>
	/// <param name="inputIOEntity">The input IO entity to convert.</param>
	/// <returns>The corresponding IO DTO.</returns>
	IOItemDTO ParseIOInputEntityToDTO(InputIOItemDataModel inputIOEntity);

	/// <summary>
	/// Converts an <see cref="IOItemDTO"/> into an <see cref="InputIOItemDataModel"/>.
	/// </summary>
	/// <param name="ioData">The IO DTO to convert.</param>
	/// <returns>The corresponding input IO entity.</returns>
	InputIOItemDataModel ParseIODataDTOToInputIOEntityData(IOItemDTO ioData);

	/// <summary>
	/// Converts a collection of IO DTOs into input IO entity representations.
	/// </summary>
	/// <param name="ioData">The IO DTOs to convert.</param>
	/// <returns>A list of input IO entities corresponding to the provided DTOs.</returns>
	List<InputIOItemDataModel> ParseIODataDTOToInputIOEntityData(List<IOItemDTO> ioData);

	/// <summary>
	/// Converts an <see cref="OutputIOItemDataModel"/> entity into an <see cref="IOItemDTO"/>.
	/// </summary>
	/// <param name="outputIOEntity">The output IO entity to convert.</param>
	/// <returns>The corresponding IO DTO.</returns>
	IOItemDTO ParseIOOutputEntityToDTO(OutputIOItemDataModel outputIOEntity);

	/// <summary>
	/// Converts an <see cref="IOItemDTO"/> into an <see cref="OutputIOItemDataModel"/>.
	/// </summary>
	/// <param name="ioData">The IO DTO to convert.</param>
	/// <returns>The corresponding output IO entity.</returns>
	OutputIOItemDataModel ParseIODataDTOToOutputIOEntityData(IOItemDTO ioData);

	/// <summary>
	/// Converts a collection of IO DTOs into output IO entity representations.
	/// </summary>
	/// <param name="ioData">The IO DTOs to convert.</param>
	/// <returns>A list of output IO entities corresponding to the provided DTOs.</returns>
	List<OutputIOItemDataModel> ParseIODataDTOToOutputIOEntityData(List<IOItemDTO> ioData);

	/// <summary>
	/// Converts a <see cref="MacroItemDataModel"/> entity into a <see cref="MacroItemDTO"/>.
	/// </summary>
	/// <param name="macroEntity">The macro entity to convert.</param>
	/// <returns>The corresponding macro DTO.</returns>
	MacroItemDTO ParseMacroEntityToDTO(MacroItemDataModel macroEntity);

	/// <summary>
	/// Converts a <see cref="MacroItemDTO"/> and related IO collections into a <see cref="MacroItemDataModel"/> entity.
	/// </summary>
	/// <param name="macroItem">The macro DTO containing macro metadata.</param>
	/// <param name="inputIOEntityData">The related input IO entities.</param>
	/// <param name="outputIOEntityData">The related output IO entities.</param>
	/// <returns>The corresponding macro entity.</returns>
	MacroItemDataModel ParseMacroDataDTOToEntity(
		MacroItemDTO macroItem,
		List<InputIOItemDataModel> inputIOEntityData,
		List<OutputIOItemDataModel> outputIOEntityData);

	/// <summary>
	/// Converts a <see cref="DataKonfigItemDataModel"/> entity into a <see cref="DataKonfigItemDTO"/>.
	/// </summary>
	/// <param name="datakonfigEntity">The datakonfig entity to convert.</param>
	/// <returns>The corresponding datakonfig DTO.</returns>
	DataKonfigItemDTO ParseDataKonfigEntityToDTO(DataKonfigItemDataModel datakonfigEntity);

	/// <summary>
	/// Converts a <see cref="DataKonfigItemDTO"/> and related IO collections into a <see cref="DataKonfigItemDataModel"/> entity.
	/// </summary>
	/// <param name="dkItem">The datakonfig DTO containing metadata.</param>
	/// <param name="inputIOEntityData">The related input IO entities.</param>
	/// <param name="outputIOEntityData">The related output IO entities.</param>
	/// <returns>The corresponding datakonfig entity.</returns>
	DataKonfigItemDataModel ParseDataKonfigDataDTOToEntity(
		DataKonfigItemDTO dkItem,
		List<InputIOItemDataModel> inputIOEntityData,
		List<OutputIOItemDataModel> outputIOEntityData);

	/// <summary>
	/// Converts a <see cref="ConnectionItemDataModel"/> entity into its DTO representations.
	/// </summary>
	/// <param name="connectionEntity">The connection entity to convert.</param>
	/// <returns>Tuple containing a base <see cref="ConnectionItemDTO"/> and the corresponding <see cref="ExtendedConnectionItemDTO"/>.</returns>
	(ConnectionItemDTO, ExtendedConnectionItemDTO) ParseConnectionEntityToDTO(ConnectionItemDataModel connectionEntity);

	/// <summary>
	/// Converts a <see cref="ConnectionItemDTO"/> and related IO collections into a <see cref="ConnectionItemDataModel"/> entity.
	/// </summary>
	/// <param name="connectionDTO">The connection DTO containing metadata.</param>
	/// <param name="inputIOItemData">The related input IO entities.</param>
	/// <param name="outputIOItemData">The related output IO entities.</param>
	/// <returns>The corresponding connection entity.</returns>
	ConnectionItemDataModel ParseConnectionDTOToEntity(
		ConnectionItemDTO connectionDTO,
		List<InputIOItemDataModel> inputIOItemData,
		List<OutputIOItemDataModel> outputIOItemData);

	/// <summary>
	/// Converts a collection of <see cref="ConnectionItemDTO"/> instances into connection entities.
	/// </summary>
	/// <param name="connectionDTO">The connection DTO collection.</param>
	/// <param name="inputIOItemData">The related input IO entities.</param>
	/// <param name="outputIOItemData">The related output IO entities.</param>
	/// <returns>The corresponding list of connection entities.</returns>
	List<ConnectionItemDataModel> ParseConnectionDTOToEntity(
		List<ConnectionItemDTO> connectionDTO,
		List<InputIOItemDataModel> inputIOItemData,
		List<OutputIOItemDataModel> outputIOItemData);

	/// <summary>
	/// Converts a <see cref="CoordinateModel"/> entity into its tuple representation.
	/// </summary>
	/// <param name="coordinateModel">The coordinate entity to convert.</param>
	/// <returns>The corresponding coordinate tuple.</returns>
	(double x, double y) ParseCoordinateEntityToTuple(CoordinateModel coordinateModel);

	/// <summary>
	/// Converts a coordinate tuple into a <see cref="CoordinateModel"/> entity.
	/// </summary>
	/// <param name="coordinates">The coordinate tuple.</param>
	/// <returns>The corresponding coordinate entity.</returns>
	CoordinateModel ParseCoordinateTupleToCoordinateEntity((double x, double y) coordinates);

	/// <summary>
	/// Converts a list of coordinate tuples into coordinate entities.
	/// </summary>
	/// <param name="coordinates">The coordinate tuples.</param>
	/// <returns>The corresponding list of coordinate entities.</returns>
	List<CoordinateModel> ParseCoordinateTupleToCoordinateEntity(List<(double x, double y)> coordinates);

	/// <summary>
	/// Converts a list of coordinate entities into coordinate tuples.
	/// </summary>
	/// <param name="coordinateModels">The coordinate entities.</param>
	/// <returns>The corresponding list of coordinate tuples.</returns>
	List<(double x, double y)> ParseCoordinateTupleToCoordinateEntity(List<CoordinateModel> coordinateModels);
	#endregion
}
