/*
 * Enumerations shared across the application: numpad and dialog outcomes, font weight, missing
 * dependency kinds, view categories, DevOps types, data configuration edit modes, flyout rows for
 * macro inputs and outputs, export dialog steps and columns, and icon kinds for dialogs and menus.
 * No member sets an explicit value, so each member's number is its position counted from zero.
 * Inserting or reordering members therefore changes the numbers of every member after the change.
 */
using SiMon_Common.Attributes;

namespace SiMon_Common.Enums
{
    #region General-Purpose Enums

    public enum PasswordNumpadResultType
    {
        /// <summary>
        /// First member, so a default value of this enum is unknown.
        /// </summary>
        unknown,
        value,
        novalue
    }

    public enum FontWeightSetting
    {
        Normal,
        Light,
        Bold
    }

    public enum MissingDependencyType
    {
        Package,
        HostVersion,
    }

    #endregion

    #region DialogEnums

    public enum DialogResultType
    {
        /// <summary>
        /// Zero, so an unset result reads as Unknown rather than Accept or Cancel.
        /// </summary>
        Unknown,

        Accept,
        Cancel,
    }

    #endregion

    #region ViewEnums

    public enum ViewCategory
    {
        Home,
        Control,
        Pathfinding,
        Tooling,
        MacroEditor,
        Resources,
        Tests,
        Simulation,
    }

    public enum DevOpsType
    {
        Basic,
        BasicUltra,
        Admin
    }

    #endregion

    #region DataKonfigEnums

    public enum DataKonfigEditMode
    {
        Create,
        Update
    }

    #endregion

    #region Flyout Description

    public enum MacroGenIOFlyoutDescriptionItems
    {
        Placeholder,
        SName,
        Description,
        Position,
        DataType,
        IsPlaceholder,
        IsHidden,
        IsTrigger,
        IsRequired
    }

    #endregion

    #region ExportDialog

    public enum ExportDatakonfigMenuType
    {
        SelectingProperties,
        OrderingProperties,
        ConfigureExport,
    }

    public enum ExportDatakonfigProperty
    {
        Description,
        SName,
        LastValue,
        LastValueUpdate,
        Unit,
        History,
        ValueType
    }

    #endregion

    #region Icons

    /// <summary>
    /// None is zero and therefore the default value; GetIconKind returns it for members that carry
    /// no DialogIconAttribute.
    /// </summary>
    public enum DialogIconKind
    {
        None,

        Information,
        Exclamation,
        QuestionMark,
        Warning,
        Error,
        Save,
        Transfer,
        Activity,
        Annotation,
        Functions,
        Variables,
        Database,
        Files,
        ArrowLeft,
        ArrowRight,
        ArrowDown,
        ArrowUp,
        SpellCheck,
        Add,
        Remove,
        Download,
        Upload,
        Comments,
        Settings,
        LinkSquare,
        ListAlt,
        FileOutline,
        FilesOutline,
        FileTextOutline,
        FileSpreadsheetOutline,
        FileDocumentPlusOutline,
        FileImportOutline,
        FileExportOutline,
        FileSearchOutline,
        History,
        Edit_Size1,
    }

    /// <summary>
    /// Lists the same members in the same order as DialogIconKind up to FilesOutline, so the
    /// numbers match for those members; the dialog kinds after it have no counterpart here.
    /// </summary>
    public enum MenuIconKind
    {
        None,

        Information,
        Exclamation,
        QuestionMark,
        Warning,
        Error,
        Save,
        Transfer,
        Activity,
        Annotation,
        Functions,
        Variables,
        Database,
        Files,
        ArrowLeft,
        ArrowRight,
        ArrowDown,
        ArrowUp,
        SpellCheck,
        Add,
        Remove,
        Download,
        Upload,
        Comments,
        Settings,
        LinkSquare,
        ListAlt,
        FileOutline,
        FilesOutline,
    }

    #endregion

}
