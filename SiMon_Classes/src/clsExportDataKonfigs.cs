/*
 * Holds one data point entry of an export: an ID, the point's sName and refExport, each raising
 * PropertyChanged when set. Subscribers are added and removed under a lock on the instance. The
 * setters pass no property name, so the compiler supplies each setter's own property name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using SiMon_Classes;

namespace SiMon_Classes
{
    public class clsExportDataKonfigs : INotifyPropertyChanged
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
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

        private void NotifyPropertyChanged([CallerMemberName] string info = null)
        {
            PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// The empty constructor sets nothing, so ID starts at 0 and both strings start as null.
        /// </summary>
        private long m_ID;
        private string m_sName;
        private string m_refExport;

        public clsExportDataKonfigs() { }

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

        public string refExport
        {
            get
            {
                return m_refExport;
            }

            // Raises PropertyChanged on every assignment, including assigning the same value
            // again.
            set
            {
                m_refExport = value;
                NotifyPropertyChanged();
            }
        }
    }
}
