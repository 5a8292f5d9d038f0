/*
 * Attaches descriptive metadata to a method: a name, a DBWFunctionType, a description and a code
 * sample, all settable through named arguments. The constructor parameter is marked
 * CallerMemberName, so applying the attribute without arguments records the name of the decorated
 * method, while an explicit string replaces it.
 */
using System;
using Microsoft.VisualBasic;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class DBWFunctionAttribute : Attribute
    {
        // Hauptinformationen
        private string _FunctionName;
        private DBWFunctionType _FunctionType;
        private string _Description;
        private string _CodeSample;

        // Konstruktor
        public DBWFunctionAttribute([System.Runtime.CompilerServices.CallerMemberName] string _functionname = "")
        {
            // Every property starts empty or at DBWFunctionType.none, so named arguments left
            // unset read back as empty strings rather than null.
            FunctionName = "";
            FunctionType = DBWFunctionType.none;
            Description = "";
            CodeSample = "";

            // Set last, overriding the empty default; an explicit empty argument leaves the name
            // empty.
            FunctionName = _functionname;
        }

        /// <summary>
        /// Methoden-Name, Mnemonik. 
        /// Wird überschrieben, wenn ein eigener Name besteht.
        /// </summary>
        public string FunctionName
        {
            get { return _FunctionName; }
            set { _FunctionName = value; }
        }

        /// <summary>
        /// Methodentyp
        /// </summary>
        public DBWFunctionType FunctionType
        {
            get { return _FunctionType; }
            set { _FunctionType = value; }
        }

        /// <summary>
        /// Ausführliche Funktionsbeschreibung
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Code Beispiel
        /// </summary>
        public string CodeSample
        {
            get { return _CodeSample; }
            set { _CodeSample = value; }
        }
    }
}
