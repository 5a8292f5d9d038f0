namespace TorleLor.Editor.Models
{
    /// <summary>
    /// Represents a non-mutable collection of information that is displayed to the user.
    /// Changing the text of some labels or the description of a resource.
    /// </summary>
    /// <param name="Template">Model Template</param>
    public record EditorModel(Guid ModelId, SiMon_Classes.clsMacroVorlage Template, TorleLor.Client.Library.Models.SimulationModelInfo ModelInfo);
}
