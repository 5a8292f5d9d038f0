/*
 * Holds the settings of one input or output data configuration entry of a macro, which
 * Newtonsoft.Json and System.Text.Json both read and write under the same lowercase names. Every
 * property setter stores its value and then calls RaisePropertyChanged with the property's name.
 * The constructors set the defaults, and IsValidMetaData checks how the required, placeholder,
 * name and type settings fit together. Equals compares the configuration fields but leaves out
 * IOElementType and Position.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using OneOf;

namespace SiMon_Classes;

/// <summary>
/// json serialisierbares ViewModel
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class clsIODKMetaData : clsMetaDataBase, IEquatable<clsIODKMetaData>, ICloneable<clsIODKMetaData>
{
    private clsDataKonfig.DataKonfigTyp _Type;
    private string _PName;
    private string _SName;
    private string _Header;
    private bool _IsRequired;
    private string _ItemPreview;
    private bool _IsTrigger;
    private bool _IsPlaceholder;
    private bool _IsHidden;
    private IOElementType _IOElementType;
    private int _Position;

    /// <summary>
    /// PName kann null sein wenn gelesen.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyName("pname")]
    [JsonProperty(PropertyName = "pname", NullValueHandling = NullValueHandling.Ignore)]
    public string PName
    {
        get => _PName;
        set
        {
            // With NullValueHandling.Ignore, Newtonsoft.Json skips a null pname when reading, so
            // the field keeps the empty string from the constructor. A null set in code is not
            // written out.
            _PName = value;
            RaisePropertyChanged(nameof(PName));
        }
    }

    /// <summary>
    /// SName kann null sein wenn gelesen.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyName("sname")]
    [JsonProperty(PropertyName = "sname", NullValueHandling = NullValueHandling.Ignore)]
    public string SName
    {
        get => _SName;
        set
        {
            _SName = value;
            RaisePropertyChanged(nameof(SName));
        }
    }

    /// <summary>
    /// When dktype is missing from the JSON, DefaultValueHandling.Populate makes Newtonsoft.Json
    /// assign _Numeric, which is the same value the constructors set.
    /// </summary>
    [DefaultValue(clsDataKonfig.DataKonfigTyp._Numeric)]
    [JsonProperty(PropertyName = "dktype", DefaultValueHandling = DefaultValueHandling.Populate)]
    [System.Text.Json.Serialization.JsonPropertyName("dktype")]
    public clsDataKonfig.DataKonfigTyp DKType
    {
        get => _Type;
        set
        {
            _Type = value;
            RaisePropertyChanged(nameof(DKType));
        }
    }

    /// <summary>
    /// Header kann null sein wenn gelesen.
    /// </summary>
    [DefaultValue("")]
    [JsonProperty(PropertyName = "header", DefaultValueHandling = DefaultValueHandling.Populate)]
    [System.Text.Json.Serialization.JsonPropertyName("header")]
    public string Header
    {
        get => _Header;
        set
        {
            _Header = value;
            RaisePropertyChanged(nameof(Header));
        }
    }

    /// <summary>
    /// DefaultValueHandling.Ignore leaves is_required out of the written JSON while it is false. On
    /// reading, a missing key keeps the constructor's false. The same holds for is_trigger,
    /// is_hidden and iotype.
    /// </summary>
    [DefaultValue(false)]
    [JsonProperty(PropertyName = "is_required", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("is_required")]
    public bool IsRequired
    {
        get => _IsRequired;
        set
        {
            _IsRequired = value;
            RaisePropertyChanged(nameof(IsRequired));
        }
    }

    [DefaultValue(false)]
    [JsonProperty(PropertyName = "is_trigger", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("is_trigger")]
    public bool IsTrigger
    {
        get => _IsTrigger;
        set
        {
            _IsTrigger = value;
            RaisePropertyChanged(nameof(IsTrigger));
        }
    }

    /// <summary>
    /// Unlike the other flags, this one defaults to true and uses Populate. A JSON object without
    /// is_placeholder therefore reads as a placeholder entry, and written JSON always contains the
    /// key.
    /// </summary>
    [DefaultValue(true)]
    [JsonProperty(PropertyName = "is_placeholder", DefaultValueHandling = DefaultValueHandling.Populate)]
    [System.Text.Json.Serialization.JsonPropertyName("is_placeholder")]
    public bool IsPlaceholder
    {
        get => _IsPlaceholder;
        set
        {
            _IsPlaceholder = value;
            RaisePropertyChanged(nameof(IsPlaceholder));
        }
    }

    [DefaultValue(false)]
    [JsonProperty(PropertyName = "is_hidden", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("is_hidden")]
    public bool IsHidden
    {
        get => _IsHidden;
        set
        {
            _IsHidden = value;
            RaisePropertyChanged(nameof(IsHidden));
        }
    }

    [DefaultValue(IOElementType.Undefined)]
    [JsonProperty(PropertyName = "iotype", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("iotype")]
    public IOElementType IOElementType
    {
        get => _IOElementType;
        set
        {
            _IOElementType = value;
            RaisePropertyChanged(nameof(IOElementType));
        }
    }

    /// <summary>
    /// Position has no default handling, so it is always written. No constructor sets it, so it
    /// starts at 0.
    /// </summary>
    [JsonProperty(PropertyName = "position")]
    [System.Text.Json.Serialization.JsonPropertyName("position")]
    public int Position
    {
        get => _Position;
        set
        {
            _Position = value;
            RaisePropertyChanged(nameof(Position));
        }
    }

    /// <summary>
    /// The type, Header and flags start at the values their DefaultValue attributes name, and the
    /// names start empty rather than null.
    /// </summary>
    public clsIODKMetaData()
    {
        _Type = clsDataKonfig.DataKonfigTyp._Numeric;
        _PName = "";
        _SName = "";
        _Header = "";
        _IsRequired = false;
        _ItemPreview = "";
        _IsTrigger = false;
        _IsPlaceholder = true;
        _IsHidden = false;
        _IOElementType = IOElementType.Undefined;
    }

    public clsIODKMetaData(IOElementType ioType)
    {
        _Type = clsDataKonfig.DataKonfigTyp._Numeric;
        _PName = "";
        _SName = "";
        _Header = "";
        _IsRequired = false;
        _ItemPreview = "";
        _IsTrigger = false;
        _IsPlaceholder = true;
        _IsHidden = false;
        _IOElementType = IOElementType.Undefined;
        // This assignment goes through the setter after the field was set to Undefined, so
        // RaisePropertyChanged is called for IOElementType with the passed type.
        IOElementType = ioType;
    }
    

    /// <inheritdoc />
    public bool Equals(clsIODKMetaData? other)
    {
        // Names and Header are compared ignoring case, and null equals only null. IOElementType
        // and Position are not compared, so an input entry and an output entry with the same
        // settings are equal.
        return other is not null
               && DKType == other.DKType
               && string.Equals(SName, other.SName, StringComparison.OrdinalIgnoreCase)
               && string.Equals(PName, other.PName, StringComparison.OrdinalIgnoreCase)
               && string.Equals(Header, other.Header, StringComparison.OrdinalIgnoreCase)
               && IsRequired == other.IsRequired
               && IsPlaceholder == other.IsPlaceholder
               && IsTrigger == other.IsTrigger
               && IsHidden == other.IsHidden;
    }

    public override OneOf<ValidMetaData, InvalidMetaData> IsValidMetaData()
    {
        // The checks run in order and the first one that fails is returned. Example: IsRequired
        // true, IsPlaceholder true and PName " " give the first message, while the same entry with
        // PName "A" passes this check.
        if (IsRequired && IsPlaceholder && string.IsNullOrWhiteSpace(PName))
        {
            return new InvalidMetaData("Input is required and placeholder, so pname has to be set", this);
        }

        // SName is demanded only for non-placeholder entries, so a placeholder entry may leave it
        // blank.
        if (!IsPlaceholder && string.IsNullOrWhiteSpace(SName))
        {
            return new InvalidMetaData("Placeholder is set to false, so sname has to be set", this);
        }

        // An entry that passes both name checks is still rejected when its type is _nix.
        if (DKType == clsDataKonfig.DataKonfigTyp._nix)
        {
            return new InvalidMetaData("No valid data type", this);

        }

        return ValidMetaData.Default;
    }

    public override string ToString()
    {
        // Null names print as no value, while empty names print as an empty pair of quotes.
        return
            $"IO, identifier: \"{PName ?? "no value"}\", value: \"{SName ?? "no value"}\", Type : {DKType}, required: {IsRequired}, trigger: {IsTrigger}, placeholder: {IsPlaceholder}, hidden: {IsHidden}";
    }

    public object Clone()
    {
        // MemberwiseClone copies each field. The fields declared in this class are strings, enums,
        // ints and bools, so DeepClone below gives the same copy as Clone, only typed.
        return MemberwiseClone();
    }

    public clsIODKMetaData DeepClone()
    {
        return (clsIODKMetaData)MemberwiseClone();
    }
}
