/*
 * Holds one calculation formula: ID, sName, bez, the formula text, IstAktiv and istOnline, plus
 * Fehler, FehlerFarbe, TempErg, CalcAssembly, UsedDKColl and HasUnsavedChanges, which are marked
 * XmlIgnore and so not written by XmlSerializer. All setters except istOnline's raise
 * PropertyChanged through one private helper that sends the name of the calling property. The identifier is
 * sName, ShallowEquals hands the comparison to ShallowCompareHelper, and GetDevOpsSaveType ties
 * the type to the Formulas file.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using OneOf;
using OneOf.Types;
using SiMon_Classes;

namespace SiMon_Classes
{
    public class clsFormel : INotifyPropertyChanged, IDevOpsChangeable<clsFormel>, ISavable
    {
        /// <summary>
        /// Creates both collections empty so callers can add to them without null checks, and
        /// starts FehlerFarbe as the string "0".
        /// </summary>
        public clsFormel()
        {
            this.UsedDKColl = new ObservableCollection<string>();
            m_Fehler = new ObservableCollection<string>();
            m_FehlerFarbe = "0";
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized accessors lock the instance while the subscriber list is combined or
            // reduced.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Combine(PropertyChangedEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Remove(PropertyChangedEvent, value);
            }
        }

        /// <summary>
        /// Setters pass no argument, so the compiler supplies the calling property's name as
        /// PropertyName.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string info = null)
        {
            PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(info));
            }
        }

        public string GetIdentifier()
        {
            return this.sName;
        }

        /// <summary>
        /// Only the first value counts; a null or empty array leaves sName unchanged.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
            if (identifierValues == null || identifierValues.Length == 0) return;
            this.sName = identifierValues[0];
        }

        public OneOf<True, UnequalPropertyValueInfo> ShallowEquals(clsFormel other) { return ShallowCompareHelper.AreShallowEqual<clsFormel>(this, other); }

        /// <summary>
        /// Returns the DevOps file to which to save this type (for the editor)
        /// </summary>
        public DevOpsSaveType GetDevOpsSaveType() { return DevOpsSaveType.Formulas; }

        private ObservableCollection<string> m_Fehler;
        /// <summary>
        /// Aktuell zu einer Formel gefundene Fehler
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> Fehler
        {
            get
            {
                return m_Fehler;
            }

            // Replacing the whole collection raises PropertyChanged, but items added to it are
            // reported only through the ObservableCollection's own CollectionChanged event.
            set
            {
                m_Fehler = value;
                NotifyPropertyChanged();
            }
        }

        private string m_FehlerFarbe;

        /// <summary>
        /// CalcAssembly and UsedDKColl are public fields: assigning them raises no PropertyChanged,
        /// and XmlIgnore keeps XmlSerializer from writing them.
        /// </summary>
        [XmlIgnore]
        public Type CalcAssembly;
        [XmlIgnore]
        public ObservableCollection<string> UsedDKColl;
        [XmlIgnore]
        public string FehlerFarbe {
            get
            {
                return m_FehlerFarbe;
            }

            set
            {
                m_FehlerFarbe = value;
                NotifyPropertyChanged();
            }
        }

        private long m_ID;
        private string m_TempErg;
        public long ID
        {
            get
            {
                return m_ID;
            }

            set
            {
                m_ID = value;
                NotifyPropertyChanged();
            }
        }

        [XmlIgnore]
        public string TempErg
        {
            get
            {
                return m_TempErg;
            }

            set
            {
                m_TempErg = value;
                NotifyPropertyChanged();
            }
        }

        private string m_sName;
        private string m_bez;
        private string m_formel;
        private long m_istOnline;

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
        [ShallowEqualProperty(true, false)]
        public string bez
        {
            get
            {
                return m_bez;
            }

            set
            {
                m_bez = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// The only property in this class marked ShallowEqualProperty(true, true); the others that
        /// carry the attribute use (true, false).
        /// </summary>
        [ShallowEqualProperty(true, true)]
        public string formel
        {
            get
            {
                return m_formel;
            }

            set
            {
                m_formel = value;
                NotifyPropertyChanged();
            }
        }

        public long istOnline
        {
            get
            {
                return m_istOnline;
            }

            // Unlike the other setters, this one raises no PropertyChanged, so bindings on
            // istOnline do not update when it is assigned.
            set
            {
                m_istOnline = value;
            }
        }

        private long m_IstAktiv;
        [ShallowEqualProperty(true, false)]
        public long IstAktiv
        {
            get
            {
                return m_IstAktiv;
            }

            set
            {
                m_IstAktiv = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// No setter in this class touches this flag, so it changes only when assigned directly;
        /// being XmlIgnore, it is not saved.
        /// </summary>
        private bool _HasUnsavedChanges;

        [XmlIgnore]
        public bool HasUnsavedChanges
        {
            get
            {
                return _HasUnsavedChanges;
            }
            set
            {
                _HasUnsavedChanges = value;
                NotifyPropertyChanged();
            }
        }
    }
}
