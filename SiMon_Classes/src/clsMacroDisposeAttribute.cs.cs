/*
 * Marks teardown methods with an order number and package name, both stored by MacroAttributeBase.
 */
namespace SiMon_Classes
{
    public class MacroDisposeAttribute : MacroAttributeBase
    {
        public MacroDisposeAttribute(int orderNumber, string packageName = "")
            : base(orderNumber, packageName)
        {
        }
    }
}
