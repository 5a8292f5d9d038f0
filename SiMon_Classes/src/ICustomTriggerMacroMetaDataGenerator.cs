namespace SiMon_Classes;

public interface ICustomTriggerMacroMetaDataGenerator
{
    /// <summary>
    /// Updates the metadata  (configID).
    /// </summary>
    /// <param name="id">The new id.</param>
    void UpdateMacroConfigID(string id);
    /// <summary>
    /// Updates the metadata  (configID).
    /// </summary>
    /// <param name="id">The new id.</param>
    void UpdateMacroConfigID(Guid id);

    void SetTrigger(string dksname);
    void SetTrigger(clsDataKonfig dk);

    void SetValueTargetDataKonfig(string dksname);
    void SetValueTargetDataKonfig(clsDataKonfig dk);

    void SetValueSourceDataKonfig(string dksname, bool isTrigger = true);
    void SetValueSourceDataKonfig(clsDataKonfig dk, bool isTrigger = true);

    string GenerateMacroMetaDataString();
    clsMacroMetaData GenerateMacroMetaData();

    bool TryGenerateFullMacroCode(ref string output);
}
