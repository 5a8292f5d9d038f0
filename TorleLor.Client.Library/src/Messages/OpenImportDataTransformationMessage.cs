using CommunityToolkit.Mvvm.Input;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message to open the import control and handle transformation of data amongst several transformation-controls
/// </summary>
/// <param name="Data">The imported file dto to transform</param>
/// <param name="FinishImportCommand">The command to execute after the data transformation has finished, will provide a <see cref="DataReaderForCreationDto"/> parameter of the transformed data</param>
public record OpenImportDataTransformationMessage(object Data, IAsyncRelayCommand<DataReaderForCreationDto> FinishImportCommand = null)
{
}
