/*
 * Holds one macro instance: its name, the macro source and whether it is active. A macro is
 * usually generated from a clsMacroVorlage; its metadata line names that template. Every setter
 * raises PropertyChanged, so views that follow a macro (for example its active state)
 * update when the macro changes. The identifier is sName, ShallowEquals hands the comparison to
 * ShallowCompareHelper, and GetDevOpsSaveType ties the type to the Macros file.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using OneOf;
using OneOf.Types;

namespace SiMon_Classes
{
    /// <summary>
    /// Beschreibt ein Makro
    /// </summary>
    public class clsMacro : INotifyPropertyChanged, IDevOpsChangeable<clsMacro>
    {
        private string m_sName;
        private string m_DisplayName;
        private string m_MacroText;
        private long m_istAktiv;

        /// <summary>
        /// Creates a new instance of <see cref="clsMacro"/>; the strings start empty and the macro
        /// starts inactive.
        /// </summary>
        public clsMacro()
        {
            m_sName = "";
            m_DisplayName = "";
            m_MacroText = "";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stößt die PropertyChanged-Handler für Änderungen von Properties an
        /// </summary>
        /// <param name="info">The property, that has been changed</param>
        private void NotifyPropertyChanged([CallerMemberName] string info = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// The macro is keyed by sName; SetIdentifier is the matching write path.
        /// </summary>
        public string GetIdentifier()
        {
            return sName;
        }

        /// <summary>
        /// Only the first value counts; a null or empty array leaves sName unchanged.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
            if (identifierValues == null || identifierValues.Length == 0) return;
            sName = identifierValues[0];
        }

        public OneOf<True, UnequalPropertyValueInfo> ShallowEquals(clsMacro other)
        {
            return ShallowCompareHelper.AreShallowEqual(this, other);
        }

        public DevOpsSaveType GetDevOpsSaveType()
        {
            return DevOpsSaveType.Macros;
        }

        public string sName
        {
            get
            {
                return m_sName;
            }

            set
            {
                m_sName = value;
                NotifyPropertyChanged();
            }
        }

        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }

            set
            {
                m_DisplayName = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, true)]
        public string MacroText
        {
            get
            {
                return m_MacroText;
            }

            set
            {
                m_MacroText = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Stored as a number like the other config flags; any value other than 0 counts as active.
        /// </summary>
        [ShallowEqualProperty(true, false)]
        public long istAktiv
        {
            get
            {
                return m_istAktiv;
            }

            set
            {
                m_istAktiv = value;
                NotifyPropertyChanged();
            }
        }
    }
}
