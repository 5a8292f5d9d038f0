using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using OneOf;

namespace SiMon_Classes;

/// <summary>
/// Only members marked JsonProperty are serialised. Replaces and MacroTriggerDKs go through their
/// Serialisation wrappers instead.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class clsMacroMetaData : clsMetaDataBase, IEquatable<clsMacroMetaData>, ICloneable<clsMacroMetaData>
{
    private string _ID;
    private Dictionary<string, clsMacroReplacesMetaData> _Replaces;
    private MetaMacroType _MetaMacroType;
    private string _MacroTemplate;

    /// <summary>
    /// verwendet, um aus der Liste von allen DKs, (1) zu erkennen, welche DKs Trigger auf Makro-Ebene auslösen, und (2) um der ausgewählten Datakonfig das von der Makrozusammenstellung erwartete Makroverhalten zu geben.
    /// In diese Liste sauber zu schreiben, ist von hoher Bedeutung!
    /// Die Datenkonfigurationen sind dabei im differenzierten Format:
    /// FORMAT CPLX:  DDDDDD,S-SSS-SSS
    /// mit D=Data DK und S=Status DK
    /// FORMAT v1 (legacy):   D,S* mit D=Data DK und S=beliebig viele Status DKs, die überall im String vorkommen können.
    /// </summary>
    private List<string> _MacroTriggerDKs;

    public clsMacroMetaData()
    {
        ID = "";
        Replaces = new Dictionary<string, clsMacroReplacesMetaData>();
        MacroTriggerDKs = new List<string>();
    }

    [JsonProperty(PropertyName = "ID")]
    public string ID
    {
        get => _ID;
        set => _ID = value;
    }

    [JsonIgnore]
    public Dictionary<string, clsMacroReplacesMetaData> Replaces
    {
        get => _Replaces;
        set => _Replaces = value;
    }

    /// <summary>
    /// Der Getter die von JSON.NET benutzt wird. Name und Datentyp sind bei der Serialisierung genau so enthalten, um die Kompatibilität zu gewährleisten.    
    /// </summary>
    [JsonProperty(PropertyName = "replaces", NullValueHandling = NullValueHandling.Ignore)]
    public Dictionary<string, clsMacroReplacesMetaData> SerialisationReplaces 
    {
        // An empty dictionary is reported as null, so together with NullValueHandling.Ignore the
        // "replaces" key is left out entirely. On read, null becomes an empty dictionary, so
        // Replaces is never null after deserialisation.
        get => Replaces?.Count > 0 ? Replaces : null;
        set => Replaces = value ?? new Dictionary<string, clsMacroReplacesMetaData>();
    }

    [JsonProperty(PropertyName = "metamacrotype")]
    public MetaMacroType MetaMacroType
    {
        get => _MetaMacroType;
        set => _MetaMacroType = value;
    }

    [JsonProperty(PropertyName = "macrotemplate",  NullValueHandling = NullValueHandling.Ignore)]
    public string MacroTemplate
    {
        get => _MacroTemplate;
        set => _MacroTemplate = value;
    }

    /// <summary>
    /// Der Getter die von der Einstellungsaplikation benutzt wird.
    /// </summary>
    [JsonIgnore]
    public List<string> MacroTriggerDKs
    {
        get => _MacroTriggerDKs;
        set => _MacroTriggerDKs = value;
    }

    /// <summary>
    /// Der Getter die von JSON.NET benutzt wird. Name und Datentyp sind bei der Serialisierung genau so enthalten, um die Kompatibilität zu gewährleisten.
    /// </summary>
    [JsonProperty(PropertyName = "macrotriggerdks", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> SerialisationMacroTriggerDKs
    {
        // Same scheme as replaces: an empty list is not written, and a missing key reads back as
        // an empty list.
        get => MacroTriggerDKs?.Count > 0 ? MacroTriggerDKs : null;
        set => MacroTriggerDKs = value ?? new List<string>();
    }

    public override OneOf<ValidMetaData, InvalidMetaData> IsValidMetaData()
    {
        return ValidMetaData.Default;
    }

    public bool Equals(clsMacroMetaData? other)
    {
        if (other == null)
        {
            return false;
        }

        // A null ID and an empty ID are treated as equal.
        if ((ID ?? "") != (other.ID ?? ""))
        {
            return false;
        }

        // Equal counts plus a lookup of every key in the other dictionary mean both sides hold the
        // same key set.
        if (Replaces.Count != other.Replaces.Count)
        {
            return false;
        }

        foreach (var replacement in Replaces)
        {
            var key = replacement.Key;
            var value = replacement.Value;

            if (other.Replaces.TryGetValue(key, out var otherValue))
            {

                if (otherValue == null && value != null)
                {
                    return false;
                }

                if (!value.Equals(otherValue))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public clsMacroMetaData DeepClone()
    {
        // ID, MetaMacroType, MacroTemplate and MacroTriggerDKs are copied; Replaces is copied entry by entry.
        var result = new clsMacroMetaData();
        result.ID = ID;
        result.MetaMacroType = MetaMacroType;
        result.MacroTemplate = MacroTemplate;
        if (MacroTriggerDKs != null)
        {
            result.MacroTriggerDKs = new List<string>(MacroTriggerDKs);
        }

        if (Replaces == null)
        {
            return result;
        }

        foreach (var keyValuePair in Replaces)
        {
            var key = keyValuePair.Key;
            var value = keyValuePair.Value;
            var valueClone = value.DeepClone();
            result.Replaces.Add(key, valueClone);
        }
        return result;
    }
    public object Clone()
    {
        // Shallow copy: the Replaces dictionary and the trigger list are shared with the source.
        return (clsMacroMetaData)MemberwiseClone();
    }
}
