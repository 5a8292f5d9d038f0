/*
 * Describes one macro replacement as a value string together with its data type and input kind,
 * which Newtonsoft.Json writes as value, valuetype and inputtype. IsValidMetaData accepts every
 * instance. Both cloning methods make a member-wise copy.
 */
using Newtonsoft.Json;
using OneOf;

namespace SiMon_Classes;

[JsonObject(MemberSerialization.OptIn)]
public class clsMacroReplacesMetaData: clsMetaDataBase, IEquatable<clsMacroReplacesMetaData>, ICloneable<clsMacroReplacesMetaData>
{
    private string _Value;
    private clsDataKonfig.DataKonfigTyp _ValueType;
    private MetaValueInputType _InputType;

    [JsonProperty(PropertyName = "value")]
    public string Value
    {
        get => _Value;
        set => _Value = value;
    }

    [JsonProperty(PropertyName = "valuetype")]
    public clsDataKonfig.DataKonfigTyp ValueType
    {
        get => _ValueType;
        set => _ValueType = value;
    }

    [JsonProperty(PropertyName = "inputtype")]
    public MetaValueInputType InputType
    {
        get => _InputType;
        set => _InputType = value;
    }

    public override OneOf<ValidMetaData, InvalidMetaData> IsValidMetaData()
    {
        return ValidMetaData.Default;
    }


    public clsMacroReplacesMetaData DeepClone()
    {
      return (clsMacroReplacesMetaData)MemberwiseClone();
    }
    public object Clone()
    {
        return (clsMacroReplacesMetaData)MemberwiseClone();
    }

    public bool Equals(clsMacroReplacesMetaData? other)
    {
        if (other is null) return false;
        // Value uses ordinal, case-sensitive comparison, unlike the case-insensitive names in
        // clsIODKMetaData. A null Value equals only another null.
        return string.Equals(Value, other.Value)
               && ValueType == other.ValueType
               && InputType == other.InputType;
    }
}
