/*
 * Cache sync views for one location, several locations or none, each with a label.
 */
using System.ComponentModel;

namespace TorleLor.Editor.Enums;

public enum EditorCacheSyncViews
{
    [Description("One location")]
    OneLocation,
    [Description("Multiple locations")]
    MultipleLocations,
    [Description("No location")]
    NoLocation
}
