/*
 * Marks setup methods with an order number and package name, both stored by MacroAttributeBase.
 */
using System.Xml.Serialization;

namespace SiMon_Classes
{
    public class MacroInitializeAttribute : MacroAttributeBase
    {
        public MacroInitializeAttribute(int orderNumber, string packageName = "")
            : base(orderNumber, packageName)
        {
        }
    }
}
