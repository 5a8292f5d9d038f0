/*
 * Specializes the selectable wrapper for string items, passing every argument through unchanged.
 */
namespace SiMon_CommonControls.WPF.Models;

public class SelectableStringItem(string item, string identifier, bool isSelected = false, int orderID = 0)
	: SelectableItem<string>(item, identifier, isSelected, orderID);
