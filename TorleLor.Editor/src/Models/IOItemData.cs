/*
 * Copies an editor IO element into a JSON-serializable model, taking its name, header, type
 * settings, flags, fixed value and position, and recording its parent as both an object and an ID.
 * Only the JSON-marked fields are saved, so a deserialized item keeps just ParentID and its
 * description falls back to a placeholder.
 */
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using SiMon_Classes;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Models;

[DebuggerDisplay("Name: {IOName}, Type: {IOElementType.ToString()}, Parent: {ParentDescription}")]
[JsonObject(MemberSerialization.OptIn)]
public partial class IOItemData : DataItemBase
{
    [ObservableProperty]
    [property: JsonProperty]
    private Guid _ParentID;

    [ObservableProperty]
    [property: JsonProperty]
    private string _IOName;

    [ObservableProperty]
    [property: JsonProperty]
    private string _Header;

    [ObservableProperty]
    [property: JsonProperty]
    private IOElementType _IOElementType;

    [ObservableProperty]
    [property: JsonProperty]
    private clsDataKonfig.DataKonfigTyp _IODKType;

    [ObservableProperty]
    [property: JsonProperty]
    private MetaValueInputType _MetaValueInputType;

    [ObservableProperty]
    [property: JsonProperty]
    private bool _IsRequired;

    [ObservableProperty]
    [property: JsonProperty]
    private bool _IsPlaceholder;

    [ObservableProperty]
    [property: JsonProperty]
    private bool _IsHidden;

    [ObservableProperty]
    [property: JsonProperty]
    private string _FixValue;

    [ObservableProperty]
    [property: JsonProperty]
    private int _Position;

    /// <summary>
    /// Not serialized, so it is null after deserialization even though ParentID is filled.
    /// </summary>
    [JsonIgnore]
    public DataItemBase? Parent { get; set; }

    [JsonIgnore]
    public string? ParentDescription => Parent?.ItemDescription;

    public IOItemData() { }

    public IOItemData(IIOElement item)
    {
        if (item == null)
            throw new ArgumentNullException(nameof(item));

        // A missing parent raises ArgumentException instead of producing an orphan IO item.
        var itemParent = item.GetParent()
            ?? throw new ArgumentException("itemParent was null");

        ID = item.ID;
        // The cast gives null when the parent is not a DataItemBase, yet ParentID is still taken
        // from it.
        Parent = itemParent as DataItemBase;
        ParentID = itemParent.ID;
        IOName = item.IOName;
        Header = item.GetDisplayName();
        IODKType = item.IODKType;
        IOElementType = item.GetIOElementType();
        IsRequired = item.IsRequired;
        IsPlaceholder = item.IsPlaceholder;
        IsHidden = item.IsHidden;
        MetaValueInputType = item.MetaValueInputType;
        FixValue = item.FixedValue;
        Position = item.Position;
    }

    protected override string GetDescription()
    {
        // Missing and whitespace-only descriptions both print the placeholder, e.g. IOName "Temp"
        // with no Parent ends in "name: Temp, belongs to parent <no description>".
        var parentDescription = string.IsNullOrWhiteSpace(ParentDescription) ? "<no description>" : ParentDescription;

        return $"IO ({IOElementType}), name: {IOName}, belongs to parent {parentDescription}";
    }
}
