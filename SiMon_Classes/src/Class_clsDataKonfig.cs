/*
 * Holds one configured data point: its ID, name, description, value type, last value as text with
 * its update time, and a date, plus a Guid that lives only in memory. The plain properties just
 * store values and raise no events. ValueChanging, ValueChanged and DebugValueChanged keep their
 * own handler lists, which are updated without locks, and two private helpers raise the first two.
 * GetIdentifier and SetIdentifier both work on sName, ShallowEquals hands the comparison to
 * ShallowCompareHelper, and GetDevOpsSaveType ties the type to the Datakonfigs file. A small
 * EventArgs type carrying a variable name and value sits alongside.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using OneOf;
using OneOf.Types;
using SiMon_Classes;
using System;
using System.Reflection;

using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;


namespace SiMon_Classes
{
    /// <summary>
    /// Debugger windows show each instance as its sName and valuetyp, for example "Temp1,
    /// _Numeric".
    /// </summary>
    [DebuggerDisplay("{sName}, {valuetyp}")]
    [DataContract]
    public class clsDataKonfig : ObservableObject, IDevOpsChangeable<clsDataKonfig>
    {
        
        /// <summary>
        /// Identity for this object's time in memory only; the constructor fills it with a fresh
        /// Guid.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Guid _RuntimeGuid;

        public const long SystemDKID = -1337;

        /// <summary>
        /// Newtonsoft.Json, System.Text.Json and XmlSerializer all skip this property, so it is
        /// neither written nor read back. An object those serializers build through the constructor
        /// gets a new Guid rather than a saved one.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public System.Guid RuntimeGuid
        {
            get { return _RuntimeGuid; }
            set { _RuntimeGuid = value; }
        }
        

        public clsDataKonfig()
        {
            // Each object gets its own Guid unless the public setter or Clone copies one over.
            this.RuntimeGuid = System.Guid.NewGuid();
        }
        /// <summary>
        /// CallerMemberName fills info with the calling member's name, so a call from a property
        /// setter names that property; the event goes out through
        /// ObservableObject.OnPropertyChanged to PropertyChanged subscribers.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string info = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(info));
        }

        public clsDataKonfig Clone()
        {
            // MemberwiseClone copies every field one to one. That includes RuntimeGuid and the
            // private handler fields behind ValueChanging, ValueChanged, DebugValueChanged and the
            // base PropertyChanged, so the copy keeps the same Guid and reports to the same
            // subscribers as the original.
            return  (clsDataKonfig) this.MemberwiseClone();
        }

        public static System.Reflection.PropertyInfo GetPropertyInfoByName(string input)
        {
            // Type.GetProperty matches public property names exactly and case-sensitively: "sName"
            // yields its PropertyInfo, "sname" or an unknown name yields null, and a null input
            // throws ArgumentNullException.
            return typeof(clsDataKonfig).GetProperty(input);
        }

        /// <summary>
        /// Backing handler lists for the three custom events; only the add and remove accessors
        /// below write them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler<PropertyChangingWithValueEventArgs> ValueChangingEvent;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler ValueChangedEvent;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler DebugValueChangedEvent;



        /// <summary>
        /// Backing fields for the plain properties. The constructor assigns only RuntimeGuid, so
        /// the strings stay null and the DateTime fields stay DateTime.MinValue until set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long _ID;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _bez;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataKonfigTyp _valuetyp;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _LastValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _lastvalueupdate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _Datum;

        /// <summary>
        /// Subscribing takes no lock: read the current list, build a combined one, and store it
        /// only if the field still holds the list that was read. If another thread changed it in
        /// between, the loop retries with the newer list, so concurrent subscriptions are not lost.
        /// </summary>
        public event EventHandler<PropertyChangingWithValueEventArgs> ValueChanging
        {
            add
            {
                EventHandler<PropertyChangingWithValueEventArgs> valueChangingEventHandler = ValueChangingEvent;
                EventHandler<PropertyChangingWithValueEventArgs> propertyChangingEventHandler;
                do
                {
                    propertyChangingEventHandler = valueChangingEventHandler;
                    EventHandler<PropertyChangingWithValueEventArgs> value2 = (EventHandler<PropertyChangingWithValueEventArgs>)Delegate.Combine(propertyChangingEventHandler, value);
                    // CompareExchange returns the value the field held before the attempt; when
                    // that equals the snapshot, the store succeeded and the loop ends.
                    valueChangingEventHandler = Interlocked.CompareExchange(ref ValueChangingEvent, value2, propertyChangingEventHandler);
                }
                while (valueChangingEventHandler != propertyChangingEventHandler);
            }
            // Same retry loop with Delegate.Remove. Removing a handler that was never added leaves
            // the list as it was, and removing the last one sets the field back to null.
            remove
            {
                EventHandler<PropertyChangingWithValueEventArgs> valueChangingEventHandler = ValueChangingEvent;
                EventHandler<PropertyChangingWithValueEventArgs> propertyChangingEventHandler;
                do
                {
                    propertyChangingEventHandler = valueChangingEventHandler;
                    EventHandler<PropertyChangingWithValueEventArgs> value2 = (EventHandler<PropertyChangingWithValueEventArgs>)Delegate.Remove(propertyChangingEventHandler, value);
                    valueChangingEventHandler = Interlocked.CompareExchange(ref ValueChangingEvent, value2, propertyChangingEventHandler);
                }
                while (valueChangingEventHandler != propertyChangingEventHandler);
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as ValueChanging, here for
        /// PropertyChangedEventHandler subscribers.
        /// </summary>
        public event PropertyChangedEventHandler ValueChanged
        {
            add
            {
                PropertyChangedEventHandler valueChangedEventHandler = ValueChangedEvent;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = valueChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value);
                    valueChangedEventHandler = Interlocked.CompareExchange(ref ValueChangedEvent, value2, propertyChangedEventHandler);
                }
                while (valueChangedEventHandler != propertyChangedEventHandler);
            }
            remove
            {
                PropertyChangedEventHandler valueChangedEventHandler = ValueChangedEvent;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = valueChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value);
                    valueChangedEventHandler = Interlocked.CompareExchange(ref ValueChangedEvent, value2, propertyChangedEventHandler);
                }
                while (valueChangedEventHandler != propertyChangedEventHandler);
            }
        }

        /// <summary>
        /// Third copy of the lock-free pattern. None of the shown notify helpers raises this event.
        /// </summary>
        public event PropertyChangedEventHandler DebugValueChanged
        {
            add
            {
                PropertyChangedEventHandler debugValueChangedEventHandler = DebugValueChangedEvent;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = debugValueChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value);
                    debugValueChangedEventHandler = Interlocked.CompareExchange(ref DebugValueChangedEvent, value2, propertyChangedEventHandler);
                }
                while (debugValueChangedEventHandler != propertyChangedEventHandler);
            }
            remove
            {
                PropertyChangedEventHandler debugValueChangedEventHandler = DebugValueChangedEvent;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = debugValueChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value);
                    debugValueChangedEventHandler = Interlocked.CompareExchange(ref DebugValueChangedEvent, value2, propertyChangedEventHandler);
                }
                while (debugValueChangedEventHandler != propertyChangedEventHandler);
            }
        }

        private void NotifyValueChanging([CallerMemberName] string info = null, object value = null)
        {
            // The field is copied to a local first, so a handler removed on another thread between
            // the null check and the call cannot turn the call into a NullReferenceException.
            EventHandler<PropertyChangingWithValueEventArgs> valueChangingEvent = ValueChangingEvent;
            if (valueChangingEvent != null)
            {
                // RuntimeHelpers.GetObjectValue gives handlers their own boxed copy when value is
                // a boxed value type, so they do not share the caller's box.
                valueChangingEvent(this, new PropertyChangingWithValueEventArgs(info, RuntimeHelpers.GetObjectValue(value)));
            }
        }

        /// <summary>
        /// Same local-copy pattern as NotifyValueChanging; the event args are built even when
        /// nobody has subscribed, but no call is made then.
        /// </summary>
        private void NotifyValueChanged([CallerMemberName] string info = null)
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(info);
            PropertyChangedEventHandler valueChangedEvent = ValueChangedEvent;
            if (valueChangedEvent != null)
            {
                valueChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Every member has an explicit number from 0 to 26, so stored numbers keep their meaning
        /// even if members are reordered. _unknown is 0 and therefore the enum's default value.
        /// </summary>
        public enum enumDKProperties
        {
            _unknown = 0,
            _bez = 1,
            _dezimalen = 2,
            _einheit = 3,
            _valuetyp = 4,
            _timeperiod = 5,
            _history = 6,
            _filterout = 7,
            _onlyonchange = 8,
            _time2change = 9,
            _onlyonchangelevel = 10,
            _minvalue = 11,
            _maxvalue = 12,
            _valuechangerange = 13,
            _valuechangetimerange = 14,
            _ignorevalues = 15,
            _routertargetnetwork = 16,
            _maxhistorycount = 17,
            _revisionssicher = 18,
            _timeperiodhistory = 19,
            _fallbackwert = 20,
            _fallbackzeit = 21,
            _initwertverwenden = 22,
            _initwert = 23,
            _viewervariable = 24,
            _readonly = 25,
            _isconfig = 26
        }

        public string bez
        {
            get
            {
                return this._bez;
            }
            // Like every plain property here, the setter only stores the value and raises no
            // PropertyChanged, ValueChanging or ValueChanged event, so bindings and subscribers
            // are not told of the change.
            set
            {
                this._bez = value;
            }
        }

        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        /// <summary>
        /// Serves as the identifier read by GetIdentifier and written by SetIdentifier.
        /// </summary>
        public string sName
        {
            get
            {
                return this._sName;
            }
            set
            {
                this._sName = value;
            }
        }

        public DataKonfigTyp valuetyp
        {
            get
            {
                return this._valuetyp;
            }
            set
            {
                this._valuetyp = value;
            }
        }

        /// <summary>
        /// Held as text whatever valuetyp says; this class neither converts it nor checks it
        /// against the type.
        /// </summary>
        public string LastValue
        {
            get
            {
                return this._LastValue;
            }
            set
            {
                this._LastValue = value;
            }
        }

        public DateTime lastvalueupdate
        {
            get
            {
                return this._lastvalueupdate;
            }
            set
            {
                this._lastvalueupdate = value;
            }
        }

        public DateTime Datum
        {
            get
            {
                return this._Datum;
            }
            set
            {
                this._Datum = value;
            }
        }

        /// <summary>
        /// Members have no explicit numbers, so they count up in declaration order from _nix = 0 to
        /// EINGABE = 7, and inserting a member in the middle shifts every later number. Because
        /// _nix is 0, a new clsDataKonfig reports valuetyp _nix.
        /// </summary>
        public enum DataKonfigTyp
        {
            [Description("nix")]
            _nix,
            [Description("Integer")]
            _Integer,
            [Description("Bool")]
            _Bool,
            [Description("Numeric")]
            _Numeric,
            [Description("String")]
            _String,
            [Description("XAML")]
            _XAML,
            [Description("DateTime")]
            _DateTime,
            [Description("EINGABE")]
            EINGABE
        }

        /// <summary>
        /// Returns sName as it is, so an object whose sName was never set has a null identifier.
        /// </summary>
        public string GetIdentifier()
        {
            return this.sName;
        }

        /// <summary>
        /// Only the first value is used: SetIdentifier("Pump1", "x") sets sName to "Pump1" and
        /// ignores "x". A null or empty array leaves sName unchanged, while a null first element
        /// sets it to null.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
            if (identifierValues == null || identifierValues.Length == 0) return;
            this.sName = identifierValues[0];
        }

        /// <summary>
        /// Passes both objects to ShallowCompareHelper.AreShallowEqual and returns its result
        /// unchanged: either the True case or an UnequalPropertyValueInfo.
        /// </summary>
        public OneOf<True, UnequalPropertyValueInfo> ShallowEquals(clsDataKonfig other) { return ShallowCompareHelper.AreShallowEqual<clsDataKonfig>(this, other); }

        /// <summary>
        /// Returns the DevOps file to which to save this type (for the editor)
        /// </summary>
        public DevOpsSaveType GetDevOpsSaveType() { return DevOpsSaveType.Datakonfigs; }
    }
    /// <summary>
    /// Event data carrying a variable name and its value as strings; the constructor assigns
    /// nothing, so both are null until set.
    /// </summary>
    public class clsEnvironmentVariableArgs : System.EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Variable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Value;

        public clsEnvironmentVariableArgs()
        {
        }

        public string Variable
        {
            get
            {
                return this._Variable;
            }
            set
            {
                this._Variable = value;
            }
        }

        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
            }
        }
    }
}
