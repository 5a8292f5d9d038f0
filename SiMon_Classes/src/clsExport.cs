/*
 * Describes one export job: its name, file type, export type, template, von and bis strings,
 * singleFile value, path and file name, plus the data points it exports in TargetDataKonfigs.
 * Every property setter raises PropertyChanged through one private helper, and synchronized
 * accessors guard the list of subscribers. The identifier is sName, ShallowEquals hands the
 * comparison to ShallowCompareHelper, and GetDevOpsSaveType ties the type to the Exports file.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using OneOf;
using OneOf.Types;
using SiMon_Classes;

namespace SiMon_Classes
{
    

    public class clsExport : INotifyPropertyChanged, IDevOpsChangeable<clsExport>
    {
        /// <summary>
        /// Starts the string fields at "" so readers see empty text instead of null. Vorlage is not
        /// set here and stays null, and Typ keeps the enum's zero value.
        /// </summary>
        public clsExport()
        {
            // TargetDataKonfigs is a public field, not a property, so replacing the whole
            // collection raises no PropertyChanged; only adding or removing items is reported, by
            // the ObservableCollection's own events.
            this.TargetDataKonfigs = new ObservableCollection<clsExportDataKonfigs>();
            m_DateiTyp = "";
            m_sName = "";
            m_von = "";
            m_bis = "";
            m_pfad = "";
            m_filename = "";
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // MethodImplOptions.Synchronized makes each accessor lock the instance, so two threads
            // subscribing at once cannot overwrite each other's combined list.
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
        /// info carries the CallerMemberName attribute, so the setters, which pass no argument, send
        /// their own property name as PropertyName. The
        /// local copy keeps a concurrent unsubscribe from causing a call on null.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string info = null)
        {
            PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(info));
            }
        }
        private long m_ID;
        private string m_DateiTyp;
        public ObservableCollection<clsExportDataKonfigs> TargetDataKonfigs;
        private enumExportTyp m_Typ;
        private string m_Vorlage;
        private string m_sName;
        private string m_von;
        private string m_bis;
        private long m_singleFile;
        private string m_pfad;
        private string m_filename;

        public long ID
        {
            get
            {
                return m_ID;
            }

            // Raises PropertyChanged on every assignment, even when the new value equals the old
            // one.
            set
            {
                m_ID = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// ID and sName carry no ShallowEqualProperty attribute, while DateiTyp and the other
        /// settings do.
        /// </summary>
        [ShallowEqualProperty(true, false)]
        public string DateiTyp
        {
            get
            {
                return m_DateiTyp;
            }

            set
            {
                m_DateiTyp = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public enumExportTyp Typ
        {
            get
            {
                return m_Typ;
            }

            set
            {
                m_Typ = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Vorlage
        {
            get
            {
                return m_Vorlage;
            }

            set
            {
                m_Vorlage = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Returns sName, so renaming the export also changes its identifier.
        /// </summary>
        public string GetIdentifier()
        {
            return this.sName;
        }



        /// <summary>
        /// Uses only the first value: ("Daily", "x") sets sName to "Daily", and a null or empty
        /// array changes nothing.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
            if (identifierValues == null || identifierValues.Length == 0) return;
            this.sName = identifierValues[0];
        }

        public OneOf<True, UnequalPropertyValueInfo> ShallowEquals(clsExport other) { return ShallowCompareHelper.AreShallowEqual<clsExport>(this, other); }

        /// <summary>
        /// Returns the DevOps file to which to save this type (for the editor)
        /// </summary>
        public DevOpsSaveType GetDevOpsSaveType() { return DevOpsSaveType.Exports; }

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
        public string von
        {
            get
            {
                return m_von;
            }

            set
            {
                m_von = value;
                NotifyPropertyChanged();
            }
        }
        [ShallowEqualProperty(true, false)]
        public string bis
        {
            get
            {
                return m_bis;
            }

            set
            {
                m_bis = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Stored as a long, not a bool; this class places no limit on the value.
        /// </summary>
        [ShallowEqualProperty(true, false)]
        public long singleFile
        {
            get
            {
                return m_singleFile;
            }

            set
            {
                m_singleFile = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string pfad
        {
            get
            {
                return m_pfad;
            }
            set
            {
                m_pfad = value;
                NotifyPropertyChanged();
            }
        }
        [ShallowEqualProperty(true, false)]
        public string filename
        {
            get
            {
                return m_filename;
            }
            set
            {
                m_filename = value;
                NotifyPropertyChanged();
            }
        }
        
    }
    
}
