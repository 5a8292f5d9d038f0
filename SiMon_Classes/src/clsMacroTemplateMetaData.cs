/*
 * Describes a macro template: its names, description texts, schema strings and instance limit,
 * plus lists of input and output entries of type clsIODKMetaData. Newtonsoft.Json and
 * System.Text.Json both use the same camel-case names. Equals and IsValidMetaData rely on each
 * entry's own Equals and IsValidMetaData. DeepClone copies each entry through
 * clsIODKMetaData.DeepClone, so the new lists share no entry objects with the source.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;
using OneOf;

namespace SiMon_Classes;

[JsonObject(MemberSerialization.OptIn)]
public class clsMacroTemplateMetaData : clsMetaDataBase, IEquatable<clsMacroTemplateMetaData>, ICloneable<clsMacroTemplateMetaData>
{
    private string _SName;
    private string _Header;
    private string _Description;
    private int _MaxMacroInstances;
    private List<clsIODKMetaData> _InputDKs;
    private List<clsIODKMetaData> _OutputDKs;
    private string _ToolTipSchema;
    private string _DescriptionSchema;
    private string _IOSchema;

    /// <summary>
    /// Empty is one shared instance made by the parameterless constructor, so it holds the defaults
    /// set there.
    /// </summary>
    public static readonly clsMacroTemplateMetaData Empty = new ();

    public clsMacroTemplateMetaData()
    {
        // SName, Header and Description are not set here and stay null. The lists and schema
        // strings start empty, and the instance limit starts at -1.
        MaxMacroInstances = -1;
        InputDKs = new List<clsIODKMetaData>();
        OutputDKs = new List<clsIODKMetaData>();
        ToolTipSchema = "";
        DescriptionSchema = "";
        IOSchema = "";
    }

    [JsonPropertyName("sname")]
    [JsonProperty("sname")]
    public string SName
    {
        get => _SName;
        set => _SName = value;
    }

    [JsonPropertyName("header")]
    [JsonProperty("header")]
    public string Header
    {
        get => _Header;
        set => _Header = value;
    }

    [JsonPropertyName("description")]
    [JsonProperty("description")]
    public string Description
    {
        get => _Description;
        set => _Description = value;
    }

    [JsonPropertyName("maxMacroInstances")]
    [JsonProperty("maxMacroInstances")]
    public int MaxMacroInstances
    {
        get => _MaxMacroInstances;
        set => _MaxMacroInstances = value;
    }

    [JsonPropertyName("inputDK")]
    [JsonProperty("inputDK")]
    public List<clsIODKMetaData> InputDKs
    {
        get => _InputDKs;
        set => _InputDKs = value;
    }
    [JsonPropertyName("outputDK")]
    [JsonProperty("outputDK")]
    public List<clsIODKMetaData> OutputDKs
    {
        get => _OutputDKs;
        set => _OutputDKs = value;
    }

    [JsonPropertyName("toolTipSchema")]
    [JsonProperty("toolTipSchema")]
    public string ToolTipSchema
    {
        get => _ToolTipSchema;
        set => _ToolTipSchema = value;
    }

    [JsonPropertyName("descriptionSchema")]
    [JsonProperty("descriptionSchema")]
    public string DescriptionSchema
    {
        get => _DescriptionSchema;
        set => _DescriptionSchema = value;
    }

    [JsonPropertyName("ioSchema")]
    [JsonProperty("ioSchema")]
    public string IOSchema
    {
        get => _IOSchema;
        set => _IOSchema = value;
    }

    public bool Equals(clsMacroTemplateMetaData? other)
    {
        if (other is null) return false;
        // The string fields use ordinal, case-sensitive comparison, where null equals only null.
        if (!(string.Equals(SName, other.SName)
            && string.Equals(Header, other.Header)
            && string.Equals(Description, other.Description)
            && string.Equals(ToolTipSchema, other.ToolTipSchema)
            && string.Equals(DescriptionSchema, other.DescriptionSchema)
            && string.Equals(IOSchema, other.IOSchema)))
        {
            return false;
        }

        if(InputDKs.Count != other.InputDKs.Count)
        {
            return false;
        }

        if(OutputDKs.Count != other.OutputDKs.Count)
        {
            return false;
        }

        if(MaxMacroInstances != other.MaxMacroInstances)
        {
            return false;
        }
        
        // Each entry is looked up with List.Contains, which uses clsIODKMetaData.Equals, so the
        // order of entries is ignored. With equal counts, the lists [a, a, b] and [a, b, b] still
        // compare equal because every entry of one occurs in the other.
        foreach(var inputDk in InputDKs)
        {
            if(!other.InputDKs.Contains(inputDk))
            { 
                return false;
            }
        }

        foreach(var outputDk in OutputDKs)
        {
            if(!other.OutputDKs.Contains(outputDk))
            {
                return false;
            }
        }
        return true;
    }

    public override OneOf<ValidMetaData, InvalidMetaData> IsValidMetaData()
    {
        if(string.IsNullOrWhiteSpace(SName))
        {
            return new InvalidMetaData("No valid sname", this);
        }

        if(InputDKs.Count > 0)
        {
            // Find returns the first entry whose result matches the invalid case. That entry is
            // then validated again so that its InvalidMetaData, which carries the entry rather
            // than the template, is returned. Inputs are checked before outputs, so an invalid
            // input hides an invalid output.
            var invalidInput = InputDKs.Find(x => x.IsValidMetaData().Match(valid => false, invalid => true));
            
            if(invalidInput != null)
            {
                return invalidInput.IsValidMetaData();
            }
        }

        if(OutputDKs.Count > 0)
        {
            var invalidOutput = OutputDKs.Find(x => x.IsValidMetaData().Match(valid => false, invalid => true));

            if(invalidOutput != null)
            {
                return invalidOutput.IsValidMetaData();
            }
        }

        return ValidMetaData.Default;
        }

        public object Clone()
        {
            // This is a shallow copy: the clone shares the InputDKs and OutputDKs list objects
            // with this instance, so adding an entry to one shows in the other.
            return MemberwiseClone();
        }

        public clsMacroTemplateMetaData DeepClone()
        {
            // The entries are cloned before the result is built. The clones are then appended to
            // the empty lists the constructor creates, which keeps the order of the entries.
            var inputDks = InputDKs.Select(x => x.DeepClone())
                .ToList();
            
            var outputDks = OutputDKs.Select(x => x.DeepClone())
                .ToList();
            
            var result = new clsMacroTemplateMetaData()
            {
                Description = Description,
                Header = Header,
                SName = SName,
                MaxMacroInstances = MaxMacroInstances,
                ToolTipSchema = ToolTipSchema,
                DescriptionSchema = DescriptionSchema,
                IOSchema = IOSchema
                
            };
            
            result.InputDKs.AddRange(inputDks);
            result.OutputDKs.AddRange(outputDks);
            return result;
        }
}
