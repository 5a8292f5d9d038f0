/*
 * Observable models for importing a page. Function and variable models are split into found ones,
 * which carry their SimulationModelInfo, and missing ones, which collect the items that reference
 * them. ImportVariable and ImportFunction wrap single entries, and ImportFunctionModelGroup
 * gathers the functions under one model.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models;

public abstract partial class ImportFunctionModel : ObservableObject
{
    public required Guid ModelId { get; init; }
    public required string TypeName { get; init; }
    /// <summary>
    /// Setting ExportModelData also raises a change notification for HasExportModelData, because
    /// that property is computed from it.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(HasExportModelData))]
    [ObservableProperty]
    private ExportFunctionModelData? _ExportModelData;
    public bool HasExportModelData => ExportModelData is not null;
}

public class FoundFunctionModel : ImportFunctionModel
{
    public required SimulationModelInfo ModelData { get; set; }
}

public class MissingFunctionModel : ImportFunctionModel
{
    public ObservableCollection<MacroItemData> ItemsForModel { get; } = [];
}

public abstract partial class ImportVariableModel : ObservableObject
{
    public required Guid ModelId { get; init; }
    public required string TypeName { get; init; }
}

public class FoundVariableModel : ImportVariableModel
{
    public required SimulationModelInfo ModelData { get; set; }
}

public class MissingVariableModel : ImportVariableModel
{
    public ObservableCollection<ExportVariableData> ItemsForModel { get; } = [];
}

public partial class ImportVariable : ObservableObject
{
    public required string VariableName { get; init; }
    public required clsDataKonfig.DataKonfigTyp VariableType { get; init; }
    public required FoundVariableModel Model { get; init; }
    [ObservableProperty]
    private bool _ExistsInCache = false;
}

public partial class ImportFunctionModelGroup : ObservableObject
{
    public required Guid ModelId { get; set; }
    public required SimulationModelInfo ModelInfo { get; set; }
    /// <summary>
    /// Reads ModelInfo.Name on every access. Assigning a new ModelInfo raises no notification,
    /// because ModelInfo is a plain property.
    /// </summary>
    public string ModelName => ModelInfo.Name;
    public ObservableCollection<ImportFunction> ItemsForModel { get; } = [];
}

public partial class ImportFunction : ObservableObject
{
    public required MacroItemData ItemData { get; set; }
    public string DisplayName => GetDisplayableName();
    /// <summary>
    /// Falls back to MacroSName when DisplayName is null, empty or whitespace. For example,
    /// DisplayName " " with MacroSName "M1" gives "M1".
    /// </summary>
    private string GetDisplayableName()
    {
        var txt = ItemData.DisplayName;
        if (!string.IsNullOrWhiteSpace(txt)) return txt;
        return ItemData.MacroSName;
    }
}
