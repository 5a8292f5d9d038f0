/*
 * Describes one input filter: an ID and the three strings sourceSimon, sourceSName and zielSName.
 * Each setter raises PropertyChanged with its own name through a helper whose subscribers are added
 * and removed under a lock on the instance. Unlike the other types here, its identifier is the
 * numeric ID rather than a name, and it is saved to the FilterIN file.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using OneOf;
using OneOf.Types;

using SiMon_Classes;

namespace SiMon_Classes
{
    public class clsFilterIN : INotifyPropertyChanged, IDevOpsChangeable<clsFilterIN>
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
        /// The empty constructor leaves ID at 0 and every string null, so a new filter's identifier
        /// is "0".
        /// </summary>
        private long m_ID;
        private string m_sourceSimon;
        private string m_sourceSName;
        private string m_zielSName;

        public clsFilterIN() { }


        /// <summary>
        /// Formats ID as text: ID 42 gives "42".
        /// </summary>
        public string GetIdentifier()
        {
            return this.ID.ToString();
        }

        /// <summary>
        /// Does nothing with its arguments, so the identifier changes only when ID is assigned.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
        }

        /// <summary>
        /// Passes both filters to ShallowCompareHelper.AreShallowEqual. ID has no
        /// ShallowEqualProperty attribute, while the three strings do.
        /// </summary>
        public OneOf<True, UnequalPropertyValueInfo> ShallowEquals(clsFilterIN other) { return ShallowCompareHelper.AreShallowEqual<clsFilterIN>(this, other); }

        /// <summary>
        /// Returns the DevOps file to which to save this type (for the editor)
        /// </summary>
        public DevOpsSaveType GetDevOpsSaveType() { return DevOpsSaveType.FilterIN; }

        public long ID
        {
            get
            {
                return m_ID;
            }

            // Assigning ID also changes what GetIdentifier returns.
            set
            {
                m_ID = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string sourceSimon
        {
            get
            {
                return m_sourceSimon;
            }

            set
            {
                m_sourceSimon = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string sourceSName
        {
            get
            {
                return m_sourceSName;
            }

            set
            {
                m_sourceSName = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string zielSName
        {
            get
            {
                return m_zielSName;
            }

            set
            {
                m_zielSName = value;
                NotifyPropertyChanged();
            }
        }
    }
}
