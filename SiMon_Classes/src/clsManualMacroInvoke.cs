/*
 * Describes one manual request to run a macro or a global trigger: which macro or trigger to run,
 * the kind of invocation and the requesting user. Setters raise PropertyChanged through a
 * lock-free handler chain, and GetInvokeInfo flattens all four values into one line for messages.
 * Unlike the neighbouring configuration classes, it carries no ID, identifier or comparison
 * methods.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;


namespace SiMon_Classes
{
    /// <summary>
    /// Beschreibt einen manuellen Aufruf eines Makros oder globalen Triggers.
    /// </summary>
    public class clsManualMacroInvoke : System.ComponentModel.INotifyPropertyChanged
    {
        
        public clsManualMacroInvoke()
        {
            // Sets the invocation kind explicitly to macro; the strings stay null until they are
            // assigned.
            _InvokeType = ManualMacroInvokeType.macro;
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
                // Compare-and-swap loop: it retries the combine whenever another thread changed
                // the handler field between the read and the exchange.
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
                // Same loop for removal; Delegate.Remove returns null once the last handler is
                // gone.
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
            // CallerMemberName fills in the calling property's name for the setters' parameterless
            // calls; an explicit null PropertyName means a change to every property of the object.
            var handler = PropertyChangedEvent;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }
        #endregion

        #region Public members
        /// <summary>
        /// Name des aufzurufenden Makros.
        /// </summary>
        public string MacroSName
        {
            get { return _MacroSName; }
            set { _MacroSName = value; NotifyPropertyChanged(); }
        }
        /// <summary>
        /// Name des globalen Triggers.
        /// </summary>
        public string TriggerName
        {
            get { return _TriggerName; }
            set { _TriggerName = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Art des manuellen ausführen.
        /// </summary>
        public ManualMacroInvokeType InvokeType
        {
            get { return _InvokeType; }
            set { _InvokeType = value; NotifyPropertyChanged(); }
        }
        /// <summary>
        /// Benutzername des aufrufenden DevOpsEditors.
        /// </summary>
        public string User
        {
            get { return _User; }
            set { _User = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Gibt einen String mit allen Infos zum Invoke weiter (für Meldungen)
        /// </summary>
        /// <returns>String</returns>
        public string GetInvokeInfo()
        {
            // Null strings format as empty text and the enum as its name. For example, User op1,
            // InvokeType macro, MacroSName M1 and no trigger give U:op1 | Ty:macro | M:M1 | Tr:.
            return String.Format("U:{0} | Ty:{1} | M:{2} | Tr:{3}", User, InvokeType, MacroSName, TriggerName);
        }
        #endregion

        #region Private members

        /// <summary>
        /// The fields are stored without validation, so MacroSName and TriggerName may both be set
        /// whatever InvokeType says.
        /// </summary>
        private string _MacroSName;
        private string _TriggerName;
        private ManualMacroInvokeType _InvokeType;
        private string _User;

        #endregion
    }
}
