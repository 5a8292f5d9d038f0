/*
 * Says whether a search event runs a search or resets it.
 */
namespace TorleLor.Editor.Enums;

public enum SearchEventType
{
    Search, Reset
}
