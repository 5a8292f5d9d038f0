/*
 * Attaches a name string to a target; with no AttributeUsage it accepts the default targets, and
 * Name stays settable after construction.
 */
using System;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    public class SimonControlNameAttribute : Attribute
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public SimonControlNameAttribute(string name)
        {
            Name = name;
        }
    }
}
