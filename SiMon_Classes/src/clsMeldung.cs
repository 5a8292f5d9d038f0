/*
 * Defines one notification reaction: a channel type, a target, and five text parts that are joined
 * into a full message. getFullText and getFullTextForEmail rebuild that message through
 * BuildFullText on every read and ignore writes, so they always reflect the current text parts.
 * Setters raise PropertyChanged through a lock-free handler chain, and sName is the identifier
 * used by GetIdentifier and SetIdentifier. Changing a text part raises an event only for that
 * part, not for the composed properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.ComponentModel;

namespace SiMon_Classes
{
    /// <summary>
    /// Beschreibt eine Meldereaktion
    /// </summary>
    public class clsMeldung : System.ComponentModel.INotifyPropertyChanged, IDevOpsChangeable<clsMeldung>
    {
        
        private Int64 m_ID;
        /// <summary>
        /// Recomputed on every get, which overwrites the stored field each time. The empty setter
        /// discards any value, so a serializer writing this property has no effect.
        /// </summary>
        [XmlIgnore]
        public string getFullText
        {
            get
            {
                m_getFullText = BuildFullText();
                return m_getFullText;
            }
            set
            {
            }
        }
        private string m_getFullText;
        [XmlIgnore]
        public string getFullTextForEmail
        {
            get
            {
                // Same pattern as getFullText, using the email variant of the text.
                m_getFullTextForEmail = BuildFullText(true);
                return m_getFullTextForEmail;
            }
            set
            {
            }
        }
        private string m_getFullTextForEmail;

        /// <summary>
        /// Erzeugt den FulLText (aus den einzelnen Textbausteinen) mit dem entsprechenden Zeilenumbruch.
        /// </summary>
        /// <param name="forEmail">True, wenn ein Zeilenumbruch für Emails benötigt wird. False für übrige.</param>
        /// <returns>String: der FullText mit Zeilenumbrüchen</returns>
        internal string BuildFullText(bool forEmail = false)
        {
            // Each part is followed by the separator, the last one included, so the result always
            // ends with a separator. Example: Text1 A, Text2 B and the rest empty give A, newline,
            // B and four more newlines, five separators in all; the email variant drops Text1 and
            // has four.
            StringBuilder builder = new StringBuilder();

            // Falls Zeilenumbrüche aus dem Anzeigen entfernt wurden (insb. bei Emails erforderlich):
            string newline = (forEmail) ? "\"Environment.NewLine\"" : Environment.NewLine;
            
            // Text1 wird nur außerhalb von Emails angehängt.
            if (!forEmail) builder.Append(m_Text1).Append(newline);

            builder.Append(m_Text2).Append(newline);
            builder.Append(m_Text3).Append(newline);
            builder.Append(m_Text4).Append(newline);
            builder.Append(m_Text5).Append(newline);
            
            return builder.ToString();
        }

        private string m_sName;
        /// <summary>
        /// Values run from 0 for _Email to 6 for _PUSH in declaration order, and the Description
        /// attributes hold the names without the underscore. Because _Email is 0, a new clsMeldung
        /// has Typ _Email.
        /// </summary>
        public enum MeldungTyp : int
        {
            [Description("Email")]
            _Email,
            [Description("WCFInfo")]
            _WCFInfo,
            [Description("WCFError")]
            _WCFError,
            [Description("Alive")]
            _Alive,
            [Description("FileLog")]
            _FileLog,
            [Description("SMS")]
            _SMS,
            [Description("PUSH")]
            _PUSH
        }

        private MeldungTyp m_Typ;
        private string m_Ziel;
        private string m_Text1;
        private string m_Text2;
        private string m_Text3;
        private string m_Text4;
        private string m_Text5;
        /// <summary>
        /// Not part of shallow comparison, and its setter raises no event.
        /// </summary>
        private Int64 m_istOnline;

        public clsMeldung()
        {
            // Strings start empty. StringBuilder.Append adds nothing for a null string, so a part
            // set to null later simply contributes nothing to the full text.
            m_sName = "";
            m_Ziel = "";
            m_Text1 = "";
            m_Text2 = "";
            m_Text3 = "";
            m_Text4 = "";
            m_Text5 = "";
        }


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
                // Compare-and-swap loop that retries until no other thread has changed the handler
                // chain between the read and the exchange.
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
                // Same loop for removal; unsubscribing a handler that is not present leaves the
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
        private void NotifyPropertyChanged([CallerMemberName] string info=null)
        {
            // Setters call this without an argument, so the compiler supplies the name of the
            // calling property as PropertyName.
            var handler = PropertyChangedEvent;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }

        public string GetIdentifier()
        {
            return sName;
        }

        public void SetIdentifier(params string[] identifierValues)
        {
            // Null or empty input changes nothing; only the first value becomes sName.
            if (identifierValues == null || identifierValues.Length == 0) return;
            else this.sName = identifierValues[0];
        }
        public OneOf.OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsMeldung other)
        {
            return ShallowCompareHelper.AreShallowEqual(this, other);
        }
        public DevOpsSaveType GetDevOpsSaveType()

        {
            return DevOpsSaveType.Notification;
        }

        /// <summary>
        /// Unlike the ID of clsMail and clsMacroVorlage, this setter raises PropertyChanged, with
        /// the name ID.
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

        [ShallowEqualProperty(true, false)]
        public MeldungTyp Typ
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
        public string Ziel
        {
            get
            {
                return m_Ziel;
            }

            set
            {
                m_Ziel = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Changing a text part raises no event for getFullText or getFullTextForEmail; bindings to
        /// those see the new text only when they read it again.
        /// </summary>
        [ShallowEqualProperty(true, false)]
        public string Text1
        {
            get
            {
                return m_Text1;
            }

            set
            {
                m_Text1 = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Text2
        {
            get
            {
                return m_Text2;
            }

            set
            {
                m_Text2 = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Text3
        {
            get
            {
                return m_Text3;
            }

            set
            {
                m_Text3 = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Text4
        {
            get
            {
                return m_Text4;
            }

            set
            {
                m_Text4 = value;
                NotifyPropertyChanged();
            }
        }

        [ShallowEqualProperty(true, false)]
        public string Text5
        {
            get
            {
                return m_Text5;
            }

            set
            {
                m_Text5 = value;
                NotifyPropertyChanged();
            }
        }

        public Int64 istOnline
        {
            get
            {
                return m_istOnline;
            }

            set
            {
                m_istOnline = value;
            }
        }
    }
}
