/*
 * Common base for the macro setup and teardown method attributes, holding an order number and a
 * package name that are fixed at construction and can only be read afterwards.
 */
using System;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public abstract class MacroAttributeBase : Attribute
    {
        private int _OrderNumber;
        private readonly string _PackageName;
        public MacroAttributeBase(int orderNumber, string packageName = "")
        {
            _OrderNumber = 0;
            _PackageName = "No packagename";
            _OrderNumber = orderNumber;
            // Null or empty input keeps the placeholder, so PackageName is never null or empty.
            if (!string.IsNullOrEmpty(packageName))
                _PackageName = packageName;
        }

        public int OrderNumber
        {
            get { return _OrderNumber; }
        }

        public string PackageName
        {
            get { return _PackageName; }
        }
    }
}
