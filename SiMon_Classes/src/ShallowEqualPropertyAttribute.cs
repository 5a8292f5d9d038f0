/*
 * Marks a property for shallow equality checks and carries two read-only switches fixed in the
 * constructor: whether a text diff is written and whether all whitespace is normalised away.
 */
using System;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ShallowEqualPropertyAttribute : Attribute
    {
        private bool _EnableTextDiff;
        private bool _NormaliseWhitespace;
        public bool EnableTextDiff
        {
            get { return _EnableTextDiff; }
        }

        public bool NormaliseWhitespace
        {
            get { return _NormaliseWhitespace; }
        }

        /// <summary>
        /// shallow equals
        /// </summary>
        /// <param name="enableTextDiff">Textdiff schreiben</param>
        /// <param name="normaliseWhitespace">Alle whitespaces wegnormalisieren</param>
        public ShallowEqualPropertyAttribute(bool enableTextDiff = true, bool normaliseWhitespace = false)
        {
            _EnableTextDiff = enableTextDiff;
            _NormaliseWhitespace = normaliseWhitespace;
        }
    }
}
