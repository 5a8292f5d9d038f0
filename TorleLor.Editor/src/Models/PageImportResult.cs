/*
 * Outcome of a page import: whether it was accepted, and which variables to create.
 */
namespace TorleLor.Editor.Models;

public class PageImportResult
{
    public bool ImportAccepted { get; }
    public List<ImportVariable> VariablesToCreate { get; } = [];
    public PageImportResult(bool importAccepted, IEnumerable<ImportVariable>? variablesToCreate = null)
    {
        ImportAccepted = importAccepted;
        // A null argument leaves VariablesToCreate empty rather than null.
        if (variablesToCreate is not null)
            VariablesToCreate.AddRange(variablesToCreate);

    }

}
