/*
 * Attaches one bezString, fixed by the constructor and read-only afterwards, to fields only,
 * because the AttributeUsage allows no other target.
 */
using System;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class XNSystemInfoAttribute : Attribute
    {
        private string _bezString;

        public string bezString
        {
            get { return _bezString; }
        }

        public XNSystemInfoAttribute(string _bezString)
        {
            this._bezString = _bezString;
        }
    }
}
