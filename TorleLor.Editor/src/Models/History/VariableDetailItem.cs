/*
 * Detail row for data items; BuildDetailItem passes the item's DisplayName.
 */
namespace TorleLor.Editor.Models.History;

public class VariableDetailItem : EditorDetailItem
{
    public VariableDetailItem(string displayValue)
    {
        DisplayValue = displayValue;
    }
}
