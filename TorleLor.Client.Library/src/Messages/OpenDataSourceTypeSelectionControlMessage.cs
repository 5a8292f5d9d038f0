using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message to open the DataSourceTypeSelectionControl
/// </summary>
/// <param name="AvailableSelectors">The available selector dtos for the control</param>
/// <param name="PreselectedFile">The path to the file that has been selected</param>
public record OpenDataSourceTypeSelectionControlMessage(IEnumerable<DataSourceTypeSelector> AvailableSelectors, string PreselectedFile = null)
{
}
