/*
 * Scope of a search; Unset is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum SearchType
{
    Unset, Everywhere, Macros, DKs, Contains
}
