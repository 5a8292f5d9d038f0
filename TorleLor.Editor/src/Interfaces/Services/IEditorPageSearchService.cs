/*
 * Holds page search state (an active flag, a filter string and a search type) and turns search on
 * or off.
 */
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorPageSearchService
{
    bool IsPageSearchActive { get; set; }
    string PageSearchFilterString { get; set; }
    SearchType PageSearchType { get; set; }
    
    void ActivateSearch(SearchType type, string filterString);
    void DeactivateSearch();
}
