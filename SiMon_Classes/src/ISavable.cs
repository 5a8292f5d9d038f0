/*
 * Exposes a settable flag telling whether an object holds unsaved changes.
 */
namespace SiMon_Classes;

public interface ISavable
{
    bool HasUnsavedChanges { get; set; }
}
