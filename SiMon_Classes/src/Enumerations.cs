/*
 * Shared enumerations for profile actions, busy reasons, change and save kinds, editor modes and
 * actions, themes, database connections, time periods, date ranges, profile groups and export
 * types. Description attributes hold display texts, partly German, which can be read in place of
 * the member names.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace SiMon_Classes;

public enum AvailableProfileSetting
{
    [Description("Login")]
    Login,

    [Description("Favoriten")]
    Favoriten,

    [Description("Unfavorite")]
    Unfavorite,

    [Description("Settings")]
    Settings,

    [Description("Delete")]
    Delete,

    [Description("Push")]
    Push,

    [Description("None")]
    None
}

public enum AvailableSelectionStatus
{
    All,
    InputsOnly,
    OutputsOnly
}

public enum BusyMessageReason
{
    [Description("LoadingNewPage")] LoadingNewPage,
    [Description("AttemptingLogIn")] AttemptingLogIn,
    [Description("Other")] Other,
    [Description("NotBusyAnymore")] NotBusyAnymore
}

public enum ChangeType
{
    Add,
    Remove,
    Update
}

internal enum CodeLineBehaviour
{
    None,
    Add,
    Replace
}

/// <summary>
/// Values run from 0 in declaration order, so Unknown is 0 and the default of an unset field;
/// inserting a member shifts the numbers of all later ones.
/// </summary>
public enum ConfigSaveOption
{
    Unknown,
    AllgMacroCode,
    BasicUDP,
    Bilder,
    CMICGIData,
    CMICGINet,
    CMIUDPRead,
    CMIUDPWrite,
    Datakonfigs,
    Eingangsfilter,
    Exports,
    Formeln,
    Ini,
    Location,
    Macros,
    Macrovorlagen,
    Mail,
    Meldungen,
    REST_API,
    Regeln,
    SMS,
    Users,
    XAML
}

public enum ContentControllerActionType
{
    Push,
    Pop
}


public enum CurrentAppTheme
{
    Light,
    Dark,
    Unspecified,
    SystemTheme,
    Silver
}

public enum CurrentEditorAction
{
    None,

    /// <summary>
    /// Create new item by dragging
    /// </summary>
    CreateNewItemByDragging,

    /// <summary>
    /// Moving item by dragging
    /// </summary>
    MovingItemsByDragging,

    /// <summary>
    /// Waiting for second input selection to connect both items
    /// </summary>
    WaitingForSecondInputSelection,

    /// <summary>
    /// Waiting for action on line (Select sub item)
    /// </summary>
    WaitingForLineAction,

    /// <summary>
    /// Open multi selection grid
    /// </summary>
    OpenMultiSelectionGrid,

    /// <summary>
    /// Waiting for action on selected item (Move, Delete, take elements into new aggregation, ...)
    /// </summary>
    WaitingForSelectionAction,

    /// <summary>
    /// Moving thru the scheme by dragging background
    /// </summary>
    Panning,

    /// <summary>
    /// Erasing item by dragging
    /// </summary>
    Erasing,

    /// <summary>
    /// Nothing selected yet; the editor waits for the first selection
    /// </summary>
    Deselect,

    /// <summary>
    /// Waiting for a left click that places a new item
    /// </summary>
    PrepareForObjectPlacementOnLeftClick,

    /// <summary>
    /// Moving thru the scheme while the right mouse button is held
    /// </summary>
    WorkspaceIsTranslatingOnRightMouseClick
}

public enum CurrentEditorMode
{
    Panning,
    Selecting,
    Erasing,
    OnlyRead,
    StrictlyOnlyRead,
    ReadOnlyResults,
    Normal,
    Operate,
    Setup,
    DataKonfigUsage,
    DataKonfigValues,
    StructureBuilderView,
    RunAsMacro,
    Debug,
    ClockMode,
    FlipFlopMode
}

public enum CurrentXamlSchemaDisplay
{
    Groups,
    List
}

/// <summary>
/// Values are powers of two so they combine bitwise; ConfigConnection | DataConnection gives 5, and
/// None (0) means no connection.
/// </summary>
[Flags]
public enum DBConnectionType
{
    None = 0,
    ConfigConnection = 1,
    HistoryConnection = 2,
    DataConnection = 4
}

/// <summary>
/// The @ prefix lets the keywords public and private serve as member names.
/// </summary>
public enum DBWFunctionType
{
    none,
    @public,
    @private
}

/// <summary>
/// Each XmlEnum text equals the member's numeric value, so XmlSerializer writes numbers rather than
/// names; Minutes5 is placed out of order as 8, and renumbering a member changes what is written
/// and read for it.
/// </summary>
public enum DataKonfigTimeperiod
{
    [Description("Keine Timeperiod")]
    [XmlEnum("0")]
    NoTimePeriod = 0,
    [XmlEnum("1")]
    [Description("15-Minuten")]
    Minutes15 = 1,
    [XmlEnum("8")]
    [Description("5-Minuten")]
    Minutes5 = 8,
    [XmlEnum("2")]
    [Description("Stunde")]
    Hour = 2,
    [XmlEnum("3")]
    [Description("Tag")]
    Day = 3,
    [XmlEnum("4")]
    [Description("Monat")]
    Month = 4,
    [XmlEnum("5")]
    [Description("Jahr")]
    Year = 5,
    [XmlEnum("6")]
    [Description("Minute")]
    Minute = 6,
    [XmlEnum("7")]
    [Description("Sekunde")]
    Second = 7
}

public enum DateIdentifier
{
    FromDate,
    ToDate
}

public enum DateRange
{
    Unset,
    Absolute,
    Relative
}

public enum DefaultProfileGroup
{
    [Description("Default_Gruppe")]
    Default_Gruppe,
    [Description("Favoriten")]
    Favoriten
}

/// <summary>
/// Without explicit values BaseInformation is 0 and the default; adding a member anywhere but the
/// end changes the numbers of those after it.
/// </summary>
public enum DevOpsExportType
{
    BaseInformation,
    XNSystem,
    XNSystemHistory,
    XAMLSchemas,
    Images,
    Users,
    FilterIn,
    DataKonfigs,
    MailClients,
    Macros,
    MacroTemplates,
    Exports,
    UDPCMIWrite,
    UDPCMIRead,
    CMICGIData,
    CMICGINet,
    ModBusIO,
    BasicUDP,
    KNX,
    BACNet,
    Beckhoff,
    SNMP,
    API,
    HostWebSocketConnectors,
    OPC,
    Formel,
    Meldung,
    NeuralNet,
    S7
}
