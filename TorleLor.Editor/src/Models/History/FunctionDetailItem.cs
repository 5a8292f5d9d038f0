/*
 * Detail row for macro items; BuildDetailItem passes the template's sName.
 */
namespace TorleLor.Editor.Models.History;

public class FunctionDetailItem : EditorDetailItem
{
    public FunctionDetailItem(string displayValue)
    {
        DisplayValue = displayValue;
    }
}
