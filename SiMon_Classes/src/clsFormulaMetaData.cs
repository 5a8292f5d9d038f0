/*
 * Holds formula metadata made of a single ID. Newtonsoft.Json serializes it opt-in, so only the ID
 * property is written, under the name "ID". Validation always reports valid, equality compares
 * IDs, and both clone methods return a member-wise copy.
 */
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using OneOf;
using System;

namespace SiMon_Classes;

[JsonObject(MemberSerialization.OptIn)]
public class clsFormulaMetaData : clsMetaDataBase, IEquatable<clsFormulaMetaData>, ICloneable<clsFormulaMetaData>
{
    public clsFormulaMetaData()
    {
        ID = "";
    }

    private string _ID;

    [JsonProperty(PropertyName = "ID")]
    public string ID
    {
        get { return _ID; }
        set { _ID = value; }
    }


    public override OneOf<ValidMetaData, InvalidMetaData> IsValidMetaData()
    {
        return ValidMetaData.Default;
    }
    public bool Equals(clsFormulaMetaData other)
    {
        // Visual Basic string comparison in binary mode, so IDs must match exactly, including
        // case.
        return Operators.CompareString(other.ID, ID, false) == 0;
    }

    public clsFormulaMetaData DeepClone()
    {
        return (clsFormulaMetaData)MemberwiseClone();
    }

    public object Clone()
    {
        return (clsFormulaMetaData)MemberwiseClone();
    }
}
