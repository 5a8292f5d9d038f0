namespace TorleLor.Client.Library.ViewModels.Dialogs;

/// <summary>
///     A view model for <see cref="CsvImportViewModel" />.
/// </summary>
/// <param name="apiService">2. The <see cref="TorleLor.Contracts.Clients.Api.ISimulationApiService" />.</param>
/// <param name="settingsService">3. The settings service.</param>
/// <param name="communicationService">4. The client communication service.</param>
public class CsvImportWpfViewModel ( TorleLor.Contracts.Clients.Api.ISimulationApiService apiService,
    Interfaces.Services.ISettingsService settingsService, Interfaces.Services.IClientCommunicationService communicationService )
: CsvImportViewModel ( apiService, settingsService, communicationService )
{
}
