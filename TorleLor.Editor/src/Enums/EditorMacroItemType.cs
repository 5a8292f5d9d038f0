/*
 * Kinds of macro item the editor can place; Regular is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum EditorMacroItemType
{
    Regular, 
    Custom,
    Image,
    Missing,
    EditorComponent,
    EditorFlipChip
}
