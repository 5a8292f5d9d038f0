namespace TorleLor.Shared.DTO
{
    /// <summary>
    /// Defines rough characteristics of a Macro in a model.<br/>
    /// Data Transfer Object (DTO) for MacroItem.<br/>
    /// This object is used for transferring data between the client and server.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="ModelID"></param>
    /// <param name="MacroTemplateSName"></param>
    /// <param name="MacroSName"></param>
    /// <param name="DisplayName"></param>
    /// <param name="Coordinates"></param>
    /// <param name="ExecutionPriority"></param>
    /// <param name="Inputs"></param>
    /// <param name="Outputs"></param>
    public record MacroItemDTO(Guid ID, Guid ModelID, string MacroTemplateSName, string MacroSName, string DisplayName,
    (double X, double Y) Coordinates, int ExecutionPriority, Dictionary<Guid, string>? Inputs,
    Dictionary<Guid, string>? Outputs);

    /// <summary>
    /// Defines the IO Element of a model.<br/>
    /// Data Transfer Object (DTO) for IOItem.<br/>
    /// This object is used for transferring data between the client and server.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="ParentID"></param>
    /// <param name="IOName"></param>
    /// <param name="Header"></param>
    /// <param name="FixValue"></param>
    /// <param name="ParentDescription"></param>
    /// <param name="IsRequired"></param>
    /// <param name="IsPlaceholder"></param>
    /// <param name="IsHidden"></param>
    /// <param name="Position"></param>
    /// <param name="IODKType"></param>
    /// <param name="IOElementType"></param>
    /// <param name="MetaValueInputType"></param>
    public record IOItemDTO(Guid ID, Guid ParentID, string IOName, string Header, string FixValue,
    string ParentDescription, bool IsRequired,
    bool IsPlaceholder, bool IsHidden, int Position, SiMon_Classes.clsDataKonfig.DataKonfigTyp IODKType,
    SiMon_Classes.IOElementType IOElementType, SiMon_Classes.MetaValueInputType MetaValueInputType);

    /// <summary>
    /// Defines rough characteristics of a DataKonfig in a model.<br/>
    /// Data Transfer Object (DTO) for DataKonfigItem.<br/>
    /// This object is used for transferring data between the client and server.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="ModelID"></param>
    /// <param name="DataKonfigSName"></param>
    /// <param name="DisplayName"></param>
    /// <param name="Coordinates"></param>
    /// <param name="IsReadOnly"></param>
    /// <param name="Inputs"></param>
    /// <param name="Outputs"></param>
    public record DataKonfigItemDTO(Guid ID, Guid ModelID, string DataKonfigSName, string DisplayName,
    (double X, double Y) Coordinates, bool IsReadOnly, Dictionary<Guid, string>? Inputs,
    Dictionary<Guid, string>? Outputs);
}
