/*
 * Handles the search controls. The combo box sets SearchType from the Tag of the chosen item, and
 * the start button runs UpdateSearch, which searches the current page and, when SearchAllPages is
 * set, raises SearchHasBeenUpdated with the search string and type. The select button selects the
 * stored results, and reset clears the results, the text and the combo box, then always raises a
 * reset event.
 */
using System.Windows;

using TorleLor.Editor.Enums;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Controls.Base;

namespace TorleLor.Editor.Controls;
/// <summary>
/// This partial class of EditorWorkspace handles the search function of the EditorWorkspace.
/// </summary>
public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    private void SearchTypeComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        // Items whose Tag is not a SearchType leave SearchType unchanged.
        if (sender is System.Windows.Controls.ComboBox comboBox && comboBox.SelectedItem is System.Windows.Controls.ComboBoxItem item)
        {
            if (item.Tag is SearchType newType)
            {
              SearchType = newType;
              return;
            }
        }
    }

    private void StartSearch_Button_Click(object sender, RoutedEventArgs e)
    {
        UpdateSearch();
    }

    private void UpdateSearch()
    {
        // An empty or whitespace-only search string does nothing, and IsSearchActive keeps its
        // current value.
        if (string.IsNullOrWhiteSpace(SearchString)) return;

        SendActivity($"Start search for \"{SearchString}\", of type: {SearchType}", SiMon_Classes.MessagePriority.Default);

        SearchForContentOnCurrentPage(SearchString, SearchType);
        IsSearchActive = true;

        // The search event goes out only when SearchAllPages is set, while the reset event below
        // is always raised.
        if (SearchAllPages) SearchHasBeenUpdated?.Invoke(this, SearchHasBeenUpdatedEventArgs.Search(SearchString, SearchType));
    }

    private void SelectFoundItems_Button_Click(object sender, RoutedEventArgs e)
    {
        var foundItems = _CurrentSearchResults;
        // A null or empty result set leaves the current selection untouched.
        if (foundItems is null || foundItems.Count == 0) return;

        SelectItems(foundItems, true);
    }

    private void ResetSearch_Button_Click(object sender, RoutedEventArgs e)
    {
        ClearSearchResults();

        SearchString = "";
        // Changing the index to 0 raises SelectionChanged when it was not 0 already, so SearchType
        // follows that item's Tag through the handler above.
        if (_SearchTypeComboBox is not null) _SearchTypeComboBox.SelectedIndex = 0;

        IsSearchActive = false;
        SearchHasBeenUpdated?.Invoke(this, SearchHasBeenUpdatedEventArgs.Reset());

        SendActivity("Search content resetted", SiMon_Classes.MessagePriority.Information);
    }
}
