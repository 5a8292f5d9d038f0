/*
 * Holds one macro placed on a page as observable data that Newtonsoft.Json serializes in opt-in
 * mode, so only the fields marked JsonProperty are written and read. The constructor fills the
 * input and output maps from IO items, keyed by IO ID with the IO name as value. GetInputIDs and
 * GetOutputIDs expose those keys, and DoesFilterStringMatch decides whether the macro passes a
 * text filter.
 */
using System.Collections.Generic;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TorleLor.Shared.Constants;

namespace TorleLor.Editor.Models;

[JsonObject(MemberSerialization.OptIn)]
[DebuggerDisplay("{MacroSName} based on {MacroTemplateSName}, ID: {ID}")]
public partial class MacroItemData : DataItemBase
{
    [ObservableProperty]
    [JsonProperty]
    private string _MacroTemplateSName = string.Empty;

    [ObservableProperty]
    [JsonProperty]
    private System.Guid _ModelID = System.Guid.Empty;

    [ObservableProperty]
    [JsonProperty]
    private string _MacroSName = string.Empty;

    [ObservableProperty]
    [JsonProperty]
    private string _DisplayName = string.Empty;

    [ObservableProperty]
    [JsonProperty]
    private int _ExecutionPriority = DefaultConstants.Simulation.ExecutionPriority;

    /// <summary>
    /// Maps IO ID to IO name. Keys are unique, so if two constructor inputs share an ID,
    /// Dictionary.Add throws.
    /// </summary>
    [ObservableProperty]
    [JsonProperty]
    private Dictionary<System.Guid, string> _Inputs = [];

    [ObservableProperty]
    [JsonProperty]
    private Dictionary<System.Guid, string> _Outputs = [];

    public MacroItemData()
    {

    }
    public MacroItemData(System.Guid id,
        System.Guid modelId,
        string macroTemplateSName,
        string macroSName,
        string displayName,
        IEnumerable<IOItemData> inputs,       // { IOID : IOName }
        IEnumerable<IOItemData> outputs,
        (double, double) coordinates)
        : base(id, coordinates)
    {
        ID = id;
        ModelID = modelId;
        MacroTemplateSName = macroTemplateSName;
        MacroSName = macroSName;
        DisplayName = displayName;

        // An item whose ID is Guid.Empty is traced and skipped. For example, inputs with IDs
        // {Empty, A} leave only A in Inputs.
        foreach (var input in inputs)
        {
            var inputId = input.ID;
            if (inputId == System.Guid.Empty)
            {
                Trace.TraceInformation($"ID was null, can not add to inputs");
                continue;
            }
            Inputs.Add(inputId, input.IOName);
        }

        foreach (var output in outputs)
        {
            var outputId = output.ID;
            if (outputId == System.Guid.Empty)
            {
                Trace.TraceInformation($"ID was null, can not add to outputs");
                continue;
            }
            Outputs.Add(outputId, output.IOName);
        }
    }

    /// <summary>
    /// The spread builds a new list, so changing the returned list leaves Inputs untouched.
    /// </summary>
    public override List<System.Guid> GetInputIDs() => [.. Inputs.Keys];

    public override List<System.Guid> GetOutputIDs() => [.. Outputs.Keys];

    protected override string GetDescription()
    {
        // A null, empty or whitespace name becomes "<no name>". For example, MacroSName "" with
        // template "T1" gives "Macro: <no name> using template T1".
        string macroName = string.IsNullOrWhiteSpace(MacroSName) ? "<no name>" : MacroSName;
        return $"Macro: {macroName} using template {MacroTemplateSName}";
    }

    /// <summary>
    /// Returns true if the filter is empty, "*" or matches any of the following:
    /// 1. MacroTemplateSName
    /// 2. DisplayName
    /// 3. Input names
    /// 4. Output names
    /// </summary>
    public bool DoesFilterStringMatch(string filter)
    {
        // A null or whitespace filter matches every macro.
        if (string.IsNullOrWhiteSpace(filter)) return true;
        if (filter.Equals("*")) return true;

        // The template and display names are compared ignoring case with the invariant culture.
        if (MacroTemplateSName.Contains(filter, System.StringComparison.InvariantCultureIgnoreCase)) return true;
        if (DisplayName?.Contains(filter, System.StringComparison.InvariantCultureIgnoreCase) ?? false) return true;

        var inputNames = Inputs.Values.ToList();
        // Input and output names use the default Contains, which is ordinal and case-sensitive.
        // Filter "temp" matches display name "Temp" but not an input named "Temp".
        if (inputNames.Exists(x => x?.Contains(filter) ?? false)) return true;

        var outputs = Outputs.Values.ToList();
        if (outputs.Exists(x => x?.Contains(filter) ?? false)) return true;

        return false;
    }
}
