/*
 * Holds static lookup tables that map each root flyout menu type, and each page, variable and
 * annotation action, to a display entry holding its text, its icon and its own key. The Get…()
 * methods copy a table's values into a new list. GetMenuText and GetMenuIcon look up one root
 * entry by its key. The Add extension methods build an entry from a key, text and icon, and insert
 * it into a table of the matching type. FlyoutMenuItem is the root entry type, and its values are
 * fixed when it is constructed.
 */
using SiMon_Common.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Models.Flyouts;

namespace TorleLor.Editor.Utility;

public static class FlyoutMenuItems
{
    /// <summary>
    /// Each key equals the MenuType stored in its entry, so a lookup by type and the entry itself
    /// agree. Empty is the only entry with the DialogIconKind.None icon.
    /// </summary>
    public static Dictionary<EditorItemFlyoutMenuType, FlyoutMenuItem> RootMenuItems { get; } = new()
    {
        { 
            EditorItemFlyoutMenuType.ActivityInformation, 
            new FlyoutMenuItem("Activity information", DialogIconKind.Activity, EditorItemFlyoutMenuType.ActivityInformation) 
        },
        { 
            EditorItemFlyoutMenuType.Annotations, 
            new FlyoutMenuItem("Annotations", DialogIconKind.Annotation, EditorItemFlyoutMenuType.Annotations) 
        },
        { 
            EditorItemFlyoutMenuType.Empty, 
            new FlyoutMenuItem("Empty", DialogIconKind.None, EditorItemFlyoutMenuType.Empty) 
        },
        { 
            EditorItemFlyoutMenuType.SimulationModels, 
            new FlyoutMenuItem("Models", DialogIconKind.Functions, EditorItemFlyoutMenuType.SimulationModels) 
        },
        { 
            EditorItemFlyoutMenuType.Pages, 
            new FlyoutMenuItem("Pages", DialogIconKind.FileOutline, EditorItemFlyoutMenuType.Pages) 
        },
        { 
            EditorItemFlyoutMenuType.Variables, 
            new FlyoutMenuItem("Variables", DialogIconKind.Variables, EditorItemFlyoutMenuType.Variables) 
        }
    };
    
    /// <summary>
    /// The two export actions share one icon, and both check actions share another. These entries
    /// differ only by key and text.
    /// </summary>
    public static Dictionary<PageFlyoutAction, PageFlyoutMenuOption> PageMenuActions { get; } = new()
    {
        { 
            PageFlyoutAction.AddPage, 
            new PageFlyoutMenuOption(DialogIconKind.FileDocumentPlusOutline, "Add page", PageFlyoutAction.AddPage) 
        },
        { 
            PageFlyoutAction.ImportPage, 
            new PageFlyoutMenuOption(DialogIconKind.FileImportOutline, "Import page", PageFlyoutAction.ImportPage) 
        },
        { 
            PageFlyoutAction.ExportPage, 
            new PageFlyoutMenuOption(DialogIconKind.FileExportOutline, "Export page", PageFlyoutAction.ExportPage) 
        },
        { 
            PageFlyoutAction.ExportAllPages, 
            new PageFlyoutMenuOption(DialogIconKind.FileExportOutline, "Export all pages", PageFlyoutAction.ExportAllPages) 
        },
        { 
            PageFlyoutAction.CheckForIssues, 
            new PageFlyoutMenuOption(DialogIconKind.FileSearchOutline, "Check for issues", PageFlyoutAction.CheckForIssues) 
        },
        { 
            PageFlyoutAction.CheckForCachesInSync, 
            new PageFlyoutMenuOption(DialogIconKind.FileSearchOutline, "Check for caches in sync", PageFlyoutAction.CheckForCachesInSync) 
        }
    };
    
    public static Dictionary<VariablesFlyoutAction, VariablesFlyoutMenuOption> VariablesMenuActions { get; } = new()
    {
        { 
            VariablesFlyoutAction.AddVariable, 
            new VariablesFlyoutMenuOption(DialogIconKind.FileDocumentPlusOutline, "Add variable", VariablesFlyoutAction.AddVariable) 
        }
    };
    
    /// <summary>
    /// Both annotation options use the FileOutline icon, so their text is what sets them apart.
    /// </summary>
    public static Dictionary<AnnotationFlyoutAction, AnnotationFlyoutMenuOption> AnnotationMenuActions { get; } = new()
    {
        { 
            AnnotationFlyoutAction.SimpleText, 
            new AnnotationFlyoutMenuOption(DialogIconKind.FileOutline, "Add simple text element", AnnotationFlyoutAction.SimpleText) 
        },
        { 
            AnnotationFlyoutAction.Image, 
            new AnnotationFlyoutMenuOption(DialogIconKind.FileOutline, "Add image", AnnotationFlyoutAction.Image) 
        }
    };

    /// <summary>
    /// Each call builds a new list, so adding to or removing from the returned list leaves the
    /// static table unchanged.
    /// </summary>
    public static List<FlyoutMenuItem> GetRootMenuItems() => [.. RootMenuItems.Values];
    public static List<PageFlyoutMenuOption> GetPageMenuActions() => [.. PageMenuActions.Values];
    public static List<VariablesFlyoutMenuOption> GetVariablesMenuActions() => [.. VariablesMenuActions.Values];
    public static List<AnnotationFlyoutMenuOption> GetAnnotationMenuActions() => [.. AnnotationMenuActions.Values];
    
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a menu type that has no root entry.
    /// These lookups therefore need every requested type to be present in RootMenuItems.
    /// </summary>
    public static string GetMenuText(EditorItemFlyoutMenuType menuType) => RootMenuItems[menuType].MenuText;
    public static DialogIconKind GetMenuIcon(EditorItemFlyoutMenuType menuType) => RootMenuItems[menuType].MenuIcon;

    /// <summary>
    /// A collection initializer entry with three values, such as { type, "text", icon }, resolves
    /// to this extension. Dictionary.Add throws ArgumentException if the key is already present.
    /// Because the tables are public, calling it on them at runtime changes what the Get…() methods
    /// return.
    /// </summary>
    public static void Add(this Dictionary<EditorItemFlyoutMenuType, FlyoutMenuItem> items, EditorItemFlyoutMenuType menuType, string menuText, DialogIconKind menuIcon)
    {
        items.Add(menuType, new FlyoutMenuItem(menuText, menuIcon, menuType));
    }
    
    /// <summary>
    /// The option constructors take the icon before the text, which is the reverse of this method's
    /// parameters and of FlyoutMenuItem's constructor. Keep the order as written when adding
    /// entries.
    /// </summary>
    public static void Add(this Dictionary<PageFlyoutAction, PageFlyoutMenuOption> items, PageFlyoutAction action, string menuText, DialogIconKind menuIcon)
    {
        items.Add(action, new PageFlyoutMenuOption(menuIcon, menuText, action));
    }
    
    public static void Add(this Dictionary<VariablesFlyoutAction, VariablesFlyoutMenuOption> items, VariablesFlyoutAction action, string menuText, DialogIconKind menuIcon)
    {
        items.Add(action, new VariablesFlyoutMenuOption(menuIcon, menuText, action));
    }
    
    public static void Add(this Dictionary<AnnotationFlyoutAction, AnnotationFlyoutMenuOption> items, AnnotationFlyoutAction action, string menuText, DialogIconKind menuIcon)
    {
        items.Add(action, new AnnotationFlyoutMenuOption(menuIcon, menuText, action));
    }
}

/// <summary>
/// Root flyout entry whose text, icon and menu type are exposed only through get-only properties.
/// </summary>
public class FlyoutMenuItem(string menuText, DialogIconKind menuIcon, EditorItemFlyoutMenuType menuType)
{
    public string MenuText { get; } = menuText;
    public DialogIconKind MenuIcon { get; } = menuIcon;
    public EditorItemFlyoutMenuType MenuType { get; } = menuType;
}
