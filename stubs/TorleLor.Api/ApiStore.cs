// Stand-in for the simulation API server (not part of this tree), written for this project.
// Everything the clients post is kept here, in memory, for the lifetime of one server instance:
// definitions with their pages, definition and model configurations, data sources, images,
// feedback, backups, page history, sign-in sessions and simulation runs. Callers lock Sync.
using System.Text.Json;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Api;

public sealed class ApiStore
{
    public object Sync { get; } = new();
    public DateTime RunningSince { get; } = DateTime.Now;

    public Dictionary<Guid, StoredDefinition> Definitions { get; } = [];
    public Dictionary<Guid, SimulationConfigurationDto> DefinitionConfigs { get; } = [];
    public Dictionary<Guid, ModelConfigurationDto> ModelConfigs { get; } = [];
    public Dictionary<Guid, StoredDataSource> DataSources { get; } = [];
    public Dictionary<string, StoredImage> Images { get; } = new(StringComparer.Ordinal);
    public List<StoredFeedback> Feedback { get; } = [];
    public List<StoredBackup> Backups { get; } = [];
    public Dictionary<Guid, StoredPageHistory> PageHistory { get; } = [];
    public List<UserSession> Sessions { get; } = [];
    public Dictionary<string, Guid> UserIds { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<SimulationRun> Runs { get; } = [];

    public StoredDefinition? FindDefinition(string idOrIdentifier) => Guid.TryParse(idOrIdentifier, out var id)
        ? Definitions.GetValueOrDefault(id)
        : Definitions.Values.FirstOrDefault(x => x.Identifier == idOrIdentifier);

    public List<SimulationConfigurationDto> ConfigsFor(Guid definitionId) =>
        DefinitionConfigs.Values.Where(x => x.SimulationID == definitionId).ToList();

    public SimulationConfigurationDto? FindConfig(Guid definitionId, string configIdOrIdentifier) =>
        Guid.TryParse(configIdOrIdentifier, out var configId)
            ? ConfigsFor(definitionId).FirstOrDefault(x => x.SimulationConfigID == configId)
            : ConfigsFor(definitionId).FirstOrDefault(x => x.Identifier == configIdOrIdentifier);

    /// <summary>
    /// The configuration of a definition as a simulation: one model configuration with default
    /// values for each model instance placed on its pages. Without such instances it is the
    /// definition's default stored configuration (or its first one).
    /// </summary>
    public SimulationConfigurationDto? BuildSimulationConfiguration(StoredDefinition definition, ModelCatalogue catalogue)
    {
        var models = definition.Pages
            .SelectMany(x => x.EditorItemCache?.MacroData ?? [])
            .Select(x => (Macro: x, Model: catalogue.Find(x.ModelID)))
            .Where(x => x.Model != null)
            .Select(x => ModelCatalogue.ToInstanceConfiguration(x.Model!, x.Macro.ID, x.Macro.MacroSName, x.Macro.DisplayName))
            .ToList();
        if (models.Count > 0)
            return new SimulationConfigurationDto(definition.Id, Guid.Empty, definition.Identifier, models, null,
                definition.StartDate, definition.EndDate, true);

        var stored = ConfigsFor(definition.Id);
        return stored.FirstOrDefault(x => x.IsDefault) ?? stored.FirstOrDefault();
    }

    /// <summary>A copy of what is stored, as JSON; the reduced form leaves out the monitored run data.</summary>
    public byte[] Snapshot(BackupType type, JsonSerializerOptions options) => JsonSerializer.SerializeToUtf8Bytes(new
    {
        Definitions = Definitions.Values.Select(x => x.ToDto(true)),
        DefinitionConfigs = DefinitionConfigs.Values,
        ModelConfigs = ModelConfigs.Values,
        DataSources = DataSources.Values,
        Images = Images.Values,
        Feedback,
        PageHistory = PageHistory.Values.Select(x => x.ToDto()),
        Runs = Runs.Select(x => new { Result = x.ToFinishedDto(), Data = type == BackupType.Native ? x.Data : null })
    }, options);
}

public sealed class StoredDefinition
{
    public required Guid Id { get; init; }
    public required string Identifier { get; set; }
    public required string Description { get; set; }
    public DateTime StartDate { get; init; }
    public DateTime EndDate { get; init; }
    public List<EditorPageDto> Pages { get; set; } = [];

    public SimulationDefinitionDTO ToDto(bool withPages) => new(Id, Identifier, Description, withPages ? Pages.ToList() : []);
}

public sealed record StoredDataSource(Guid Id, string Identifier, string DisplayName, DateTime FromDate, DateTime ToDate, List<DataItemDTO> Items)
{
    public DataReaderDTO ToDto() => new(Id, DisplayName, FromDate, ToDate, Items.Count);

    public DataReaderWithDataItemsDTO ToDtoWithData() => new(Identifier, DisplayName, FromDate, ToDate, Items);

    /// <summary>
    /// The posted items ordered by date; with interpolation, linear values on a minute or hour grid
    /// from the first to the last item.
    /// </summary>
    public static List<DataItemDTO> ItemsFrom(DataReaderForCreationDto dto)
    {
        var items = (dto.DataItems ?? []).OrderBy(x => x.Date).Select(x => new DataItemDTO(x.Date, x.Value)).ToList();
        var step = dto.InterpolationTimeResolution switch
        {
            InterpolationTimeResolution.Minute => TimeSpan.FromMinutes(1),
            InterpolationTimeResolution.Hour => TimeSpan.FromHours(1),
            _ => TimeSpan.Zero
        };
        if (dto.Interpolate != true || step == TimeSpan.Zero || items.Count < 2)
            return items;

        var result = new List<DataItemDTO>();
        var segment = 0;
        for (var time = items[0].Date; time <= items[^1].Date; time += step)
        {
            while (segment < items.Count - 2 && items[segment + 1].Date < time)
                segment++;
            var (from, to) = (items[segment], items[segment + 1]);
            var span = (to.Date - from.Date).TotalSeconds;
            var share = span <= 0 ? 0 : (time - from.Date).TotalSeconds / span;
            result.Add(new DataItemDTO(time, from.Value + (to.Value - from.Value) * share));
        }
        return result;
    }
}

public sealed record StoredImage(Guid Id, string DisplayName, string FileName, string ContentType, byte[] Bytes, DateTime Uploaded);

public sealed record StoredFeedback(DateTime Received, string FeedbackHeader, string FeedbackContent);

public sealed record StoredBackup(string Name, BackupType BackupType, DateTime Created, byte[] Content);

public sealed class StoredPageHistory(Guid editorPageId)
{
    public Guid HistoryId { get; } = Guid.NewGuid();
    public Guid EditorPageId { get; } = editorPageId;
    public List<EditorPageHistoryItemDto> Items { get; } = [];

    public EditorPageHistoryDto ToDto() => new(HistoryId, EditorPageId, Items);
}

/// <summary>One signed-in client; the refresh token is checked by comparison. Instance is set for gateway logins.</summary>
public sealed class UserSession
{
    public required Guid UserId { get; init; }
    public required string UserName { get; init; }
    public int? Instance { get; init; }
    public string RefreshToken { get; set; } = "";
    public DateTime RefreshTokenExpiry { get; set; }
}
