/*
 * Sorts clsDataKonfig entries into safe or unsafe, user-created or system-created, and trigger
 * configurations. It also returns lists for each of these groups and for page configurations.
 * ShouldDataKonfigBePushed decides from either the object or its name, weighed against a debug
 * level.
 */
using SiMon_Classes;

namespace SiMon_Common.Interfaces;

public interface IDataKonfigNameService
{
    public bool IsDataKonfigSafe(clsDataKonfig dk);

    public bool IsDataKonfigUnsafe(clsDataKonfig dk);

    public bool IsDataKonfigUserCreated(clsDataKonfig dk);

    public bool IsDataKonfigSystemCreated(clsDataKonfig dk);

    public bool IsDataKonfigTriggerDK(clsDataKonfig dk);

    public bool ShouldDataKonfigBePushed(clsDataKonfig dk, int debugLevel);
    public bool ShouldDataKonfigBePushed(string dksname, int debugLevel);


    public List<clsDataKonfig> GetSafeDataKonfigs();

    public List<clsDataKonfig> GetUnsafeDataKonfigs();

    public List<clsDataKonfig> GetUserCreatedDataKonfigs();

    public List<clsDataKonfig> GetSystemCreatedDataKonfigs();

    public List<clsDataKonfig> GetTriggerDKs();

    public List<clsDataKonfig> GetPageConfigDKs();
}
