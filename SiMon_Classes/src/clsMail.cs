/*
 * Stores one set of mail server settings (server, port, SSL, user name and password) for the
 * configuration store. Each setter except ID raises PropertyChanged through the same lock-free
 * handler chain as the other configuration classes. sName serves as the identifier that
 * GetIdentifier and SetIdentifier read and write. ShallowEquals hands comparison to
 * ShallowCompareHelper, and GetDevOpsSaveType files the object under Mail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    /// <summary>
    /// Beschreibt einen Satz an Mailbenachrichtugnsparamaster
    /// </summary>
    public class clsMail : System.ComponentModel.INotifyPropertyChanged, IDevOpsChangeable<clsMail>
    {
        private Int64 m_ID;
        private string m_sName;
        private string m_Server;
        private string m_Username;
        private string m_Passwort;
        /// <summary>
        /// Stays false unless it is set. This class never encrypts or decrypts Passwort, so whoever
        /// writes the password must keep the flag in step with it.
        /// </summary>
        private bool _PwIsCrypted;
        private bool m_SSL;
        /// <summary>
        /// Nothing else is initialized, so Port is 0 and the strings are null until assigned;
        /// unlike the other classes here, no empty-string defaults are set.
        /// </summary>
        private Int32 m_Port;

        public clsMail()
        {
            _PwIsCrypted = false;
        }

        #region Events

        //Benötigt für SQLite-Net
        //Event OnPropertyChanged

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Tritt ein, wenn sich ein Property geändert hat
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Fügt einen Event-Handler hinzu
                PropertyChangedEventHandler handler2;
                // Lock-free subscribe: the combine is retried until CompareExchange confirms the
                // field still held the snapshot, so concurrent subscribers do not overwrite each
                // other.
                PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, handler2);
                } while (handler != handler2);
            }
            remove
            {
                // Entfernt einen Event-Handler
                PropertyChangedEventHandler handler2;
                // Same retry loop for removal; removing a handler that was never added leaves the
                // chain unchanged.
                PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, handler2);
                } while (handler != handler2);
            }
        }

        /// <summary>
        /// Stößt die StateChanged-Handler für Änderungen von Properties an
        /// </summary>
        /// <param name="info">The property, that has been changed</param>
        protected void NotifyPropertyChanged([CallerMemberName]string info = "")
        {
            // The local copy guards against a handler being removed between the null check and the
            // call. The method is protected so derived classes can raise the event; with
            // CallerMemberName, a parameterless call reports the calling property, and the empty
            // default applies only when no caller name is supplied.
            var handler = PropertyChangedEvent;

            {
                if (handler != null)
                {
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
                }
            }
        }
        #endregion

        public string GetIdentifier()
        {
            return sName;
        }

        public void SetIdentifier(params string[] identifierValues)
        {
            // Null or empty input changes nothing; only the first value is used, as the name.
            if (identifierValues == null || identifierValues.Length == 0) return;
            else this.sName = identifierValues[0];
        }

        public OneOf.OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsMail other)
        {
            return ShallowCompareHelper.AreShallowEqual(this, other);
        }
        public DevOpsSaveType GetDevOpsSaveType()
        {
            return DevOpsSaveType.Mail;
        }

        /// <summary>
        /// Plain storage with no change notification.
        /// </summary>
        public Int64 ID
        {
            get
            {
                return m_ID;
            }

            set
            {
                m_ID = value;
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
                NotifyPropertyChanged("sName");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Server
        {
            get
            {
                return m_Server;
            }

            set
            {
                m_Server = value;
                NotifyPropertyChanged("Server");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Username
        {
            get
            {
                return m_Username;
            }

            set
            {
                m_Username = value;
                NotifyPropertyChanged("Username");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Passwort
        {
            get
            {
                return m_Passwort;
            }

            set
            {
                m_Passwort = value;
                NotifyPropertyChanged("Passwort");
            }
        }

        /// <summary>
        /// Gibt an, ob das Passwort verschlüsselt ist
        /// oder als Klartext vorliegt.
        /// </summary>
        [ShallowEqualProperty(true, false)]
        public bool PwIsCrypted
        {
            get { return _PwIsCrypted; }
            set { _PwIsCrypted = value; NotifyPropertyChanged("PwIsCrypted"); }
        }

        [ShallowEqualProperty(true, false)]
        public bool SSL
        {
            get
            {
                return m_SSL;
            }

            set
            {
                m_SSL = value;
                NotifyPropertyChanged("SSL");
            }
        }

        [ShallowEqualProperty(true, false)]
        public int Port
        {
            get
            {
                return m_Port;
            }

            set
            {
                m_Port = value;
                NotifyPropertyChanged("Port");
            }
        }
    }
}
