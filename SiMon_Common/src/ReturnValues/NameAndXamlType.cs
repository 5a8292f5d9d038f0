/*
 * Pairs a name with a XamlType from SiMon_Classes; the constructor sets both, and neither can
 * change afterwards.
 */
namespace SiMon_Common.ReturnValues;

using XamlType = SiMon_Classes.XamlType;

public class NameAndXamlType
{
    public string Name { get; }
    public XamlType XamlType { get; }

    public NameAndXamlType(string name, XamlType xamlType)
    {
        Name = name;
        XamlType = xamlType;
    }
}
