/*
 * Holds one macro template: its name, the generated macro source, its XAML, ten parameter name
 * slots, and editor-only state such as error lists and the DK metadata it uses. Every property
 * setter except ID raises PropertyChanged through a lock-free handler chain. Renaming goes through
 * SetIdentifier, which re-parses the template's own metadata, writes the new name into it and
 * regenerates MacroText, so name and code match only when both steps succeed. GetParamValue and
 * SetParamValue map an index from 1 to 10 onto the paramNameNN properties, and ShallowEquals hands
 * comparison to ShallowCompareHelper.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    /// <summary>
    /// Beschreibt eine Vorlage zum Generieren von Makros
    /// </summary>
    public class clsMacroVorlage : System.ComponentModel.INotifyPropertyChanged, IDevOpsChangeable<clsMacroVorlage>, IParamName, ISavable
    {
        /// <summary>
        /// Filled by other code and marked JsonIgnore and XmlIgnore, so neither serializer writes
        /// it; a deserialized instance starts with the empty collection from the constructor.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public System.Collections.ObjectModel.ObservableCollection<clsIODKMetaData> UsedInputAndTriggerDKs;
        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public System.Collections.ObjectModel.ObservableCollection<clsIODKMetaData> UsedOutputDKs;
        /// <summary>
        /// Runtime type only; like the DK collections above, it is excluded from JSON and XML.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public System.Type MacroAssembly;
        
        private System.Collections.ObjectModel.ObservableCollection<string> m_Fehler;
        private string m_FehlerFarbe;
        private Int64 m_ID;
        private string m_sName;
        private string m_DisplayName;
        private string m_MacroText;
        private string m_MacroXAML;
        /// <summary>
        /// The constructor does not set this field, so MetaData is null until it is assigned.
        /// </summary>
        private clsMacroTemplateMetaData m_MetaData;

        /// <summary>
        /// Backing fields for the ten parameter slots; GetParamValue and SetParamValue address them
        /// by index 1 to 10.
        /// </summary>
        private string m_paramName01;
        private string m_paramName02;
        private string m_paramName03;
        private string m_paramName04;
        private string m_paramName05;
        private string m_paramName06;
        private string m_paramName07;
        private string m_paramName08;
        private string m_paramName09;
        private string m_paramName10;
        /// <summary>
        /// Creates a new instance of <see cref="clsMacroVorlage"/>
        /// </summary>
        public clsMacroVorlage() : base()
        {
            // The collections and strings are initialized so that these getters never return null
            // on a fresh template; MetaData and ID keep their defaults of null and 0.
            UsedInputAndTriggerDKs = new System.Collections.ObjectModel.ObservableCollection<clsIODKMetaData>();
            UsedOutputDKs = new System.Collections.ObjectModel.ObservableCollection<clsIODKMetaData>();
            m_Fehler = new System.Collections.ObjectModel.ObservableCollection<string>();

            m_FehlerFarbe = "0";
            m_sName = "";
            m_DisplayName = "";
            m_MacroText = "";
            m_MacroXAML = "";

            m_paramName01 = "";
            m_paramName02 = "";
            m_paramName03 = "";
            m_paramName04 = "";
            m_paramName05 = "";
            m_paramName06 = "";
            m_paramName07 = "";
            m_paramName08 = "";
            m_paramName09 = "";
            m_paramName10 = "";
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
                // Compare-and-swap loop: it builds a combined delegate from the snapshot and
                // stores it only if the field still holds that snapshot. If another thread changed
                // the field in between, CompareExchange returns the newer value and the loop
                // retries with it, so no subscription is lost and no lock is needed.
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                } while (handler != handler2);
            }
            remove
            {
                // Entfernt einen Event-Handler
                PropertyChangedEventHandler handler2;
                // Same retry scheme as add. Delegate.Remove leaves the chain as it is when value
                // was never subscribed, and yields null when the last handler goes.
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                } while (handler != handler2);
            }
        }

        /// <summary>
        /// Stößt die StateChanged-Handler für Änderungen von Properties an
        /// </summary>
        /// <param name="info">The property, that has been changed</param>
        private void NotifyPropertyChanged([CallerMemberName] string info = null)
        {
            // Reading the field once into a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = PropertyChangedEvent;

            {
                if (handler != null)
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// The template is keyed by sName; SetIdentifier is the matching write path.
        /// </summary>
        public string GetIdentifier()
        {
            return sName;
        }

        public void SetIdentifier(params string[] identifierValues)
        {
            // A null or empty array leaves the template unchanged; any values after the first are
            // ignored.
            if (identifierValues == null || identifierValues.Length == 0) return;

            // sName is assigned before parsing, so if either step below fails, the method returns
            // silently with the new name and the previous MacroText.
            string newSName = identifierValues[0];
            sName = newSName;

            clsMacroTemplateMetaData oVorlageData = null;
            string sMacroCode = "";

            // The parser reads this instance's own data. The metadata it yields gets the new name,
            // the generator rebuilds the full macro code from the parser and that metadata, and
            // the result then replaces MacroText and raises its change event.
            var oParser = new clsMacroTemplateMetaDataParser(this, true);
            if (!oParser.TryGetFullMetaData(ref oVorlageData)) return;

            oVorlageData.SName = newSName;

            var oGenerator = new clsMacroMetaDataGenerator(oParser, oVorlageData);
            if (!oGenerator.TryGenerateFullMacroTemplateCode(ref sMacroCode)) return;

            MacroText = sMacroCode;
        }

        public OneOf.OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsMacroVorlage other)
        {
            // Returns True when the helper finds no difference, otherwise an
            // UnequalPropertyValueInfo that describes one.
            return ShallowCompareHelper.AreShallowEqual(this, other);
        }

        public DevOpsSaveType GetDevOpsSaveType() {
            // Tells the save layer which category the object belongs to;
            // clsModifyCacheItemsOperation.ItemType uses the same enum.
            return DevOpsSaveType.MacroTemplates;
        }

        /// <summary>
        /// The setter replaces the whole collection and notifies. Adding to the existing collection
        /// raises only the collection's own events, not this PropertyChanged.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public System.Collections.ObjectModel.ObservableCollection<string> Fehler
        {
            get
            {
                return m_Fehler;
            }

            set
            {
                m_Fehler = value;
                NotifyPropertyChanged("Fehler");
            }
        }

        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public string FehlerFarbe
        {
            get
            {
                return m_FehlerFarbe;
            }

            set
            {
                m_FehlerFarbe = value;
                NotifyPropertyChanged("FehlerFarbe");
            }
        }

        /// <summary>
        /// ID is the only property whose setter raises no PropertyChanged, so changing the key
        /// alone notifies no binding.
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
                NotifyPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// MacroText is the only property here that passes true for both ShallowEqualProperty
        /// arguments; MacroXAML and the parameter names pass true and false.
        /// </summary>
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
                NotifyPropertyChanged("MacroText");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string MacroXAML
        {
            get
            {
                return m_MacroXAML;
            }

            set
            {
                m_MacroXAML = value;
                NotifyPropertyChanged("MacroXAML");
            }
        }

        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public string GetParamNames
        {
            get
            {
                // The format string zero-pads the index, so 1 yields paramName01 and 10 yields
                // paramName10; this matches the property names below for all ten slots.
                return modStringBuilder.GetFormattedParamValues(this, "paramName{0:00}", 10);
            }
        }

        [Newtonsoft.Json.JsonIgnore, XmlIgnore]
        public clsMacroTemplateMetaData MetaData
        {
            get
            {
                return m_MetaData;
            }

            set
            {
                m_MetaData = value;
                NotifyPropertyChanged("MetaData");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName01
        {
            get
            {
                return m_paramName01;
            }

            set
            {
                m_paramName01 = value;
                NotifyPropertyChanged("paramName01");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName02
        {
            get
            {
                return m_paramName02;
            }

            set
            {
                m_paramName02 = value;
                NotifyPropertyChanged("paramName02");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName03
        {
            get
            {
                return m_paramName03;
            }

            set
            {
                m_paramName03 = value;
                NotifyPropertyChanged("paramName03");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName04
        {
            get
            {
                return m_paramName04;
            }

            set
            {
                m_paramName04 = value;
                NotifyPropertyChanged("paramName04");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName05
        {
            get
            {
                return m_paramName05;
            }

            set
            {
                m_paramName05 = value;
                NotifyPropertyChanged("paramName05");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName06
        {
            get
            {
                return m_paramName06;
            }

            set
            {
                m_paramName06 = value;
                NotifyPropertyChanged("paramName06");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName07
        {
            get
            {
                return m_paramName07;
            }

            set
            {
                m_paramName07 = value;
                NotifyPropertyChanged("paramName07");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName08
        {
            get
            {
                return m_paramName08;
            }

            set
            {
                m_paramName08 = value;
                NotifyPropertyChanged("paramName08");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName09
        {
            get
            {
                return m_paramName09;
            }

            set
            {
                m_paramName09 = value;
                NotifyPropertyChanged("paramName09");
            }
        }

        [ShallowEqualProperty(true, false)]
        public string paramName10
        {
            get
            {
                return m_paramName10;
            }

            set
            {
                m_paramName10 = value;
                NotifyPropertyChanged("paramName10");
            }
        }

        #region Parameter

        /// <summary>
        /// Gibt einen der Parameter zurück
        /// </summary>
        /// <param name="paramID">[1,10]</param>
        public string GetParamValue(int paramID)
        {
            // IDs outside 1 to 10 throw, so the default branch below is never reached.
            if (paramID < 1 || 10 < paramID)
                throw new ArgumentOutOfRangeException(string.Format("{0} has to be in the range [1,10]", nameof(paramID)));

            switch (paramID)
            {
                case 1:
                    return paramName01;
                case 2:
                    return paramName02;
                case 3:
                    return paramName03;
                case 4:
                    return paramName04;
                case 5:
                    return paramName05;
                case 6:
                    return paramName06;
                case 7:
                    return paramName07;
                case 8:
                    return paramName08;
                case 9:
                    return paramName09;
                case 10:
                    return paramName10;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Setzt einen der Parameter
        /// </summary>
        /// <param name="paramID">[1,10]</param>
        public void SetParamValue(int paramID, string paramValue)
        {
            if (paramID < 1 || 10 < paramID)
                throw new ArgumentOutOfRangeException(string.Format("{0} has to be in the range [1,10]", nameof(paramID)));

            // Each assignment goes through the property setter, so setting slot 3 raises
            // PropertyChanged with the name paramName03.
            switch (paramID)
            {
                case 1:
                    paramName01 = paramValue;
                    break;
                case 2:
                    paramName02 = paramValue;
                    break;
                case 3:
                    paramName03 = paramValue;
                    break;
                case 4:
                    paramName04 = paramValue;
                    break;
                case 5:
                    paramName05 = paramValue;
                    break;
                case 6:
                    paramName06 = paramValue;
                    break;
                case 7:
                    paramName07 = paramValue;
                    break;
                case 8:
                    paramName08 = paramValue;
                    break;
                case 9:
                    paramName09 = paramValue;
                    break;
                case 10:
                    paramName10 = paramValue;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Indicates if there are unsaved changes, that are relevant to DevOps.
        /// Will be set to true, if a base-value changes, false otherwise.
        /// </summary>
        private bool _HasUnsavedChanges = false;

        /// <summary>
        /// Indicates if there are unsaved changes, that are relevant to DevOps.
        /// Will be set to true, if a base-value changes, false otherwise.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, System.Xml.Serialization.XmlIgnore]
        public bool HasUnsavedChanges
        {
            get { return _HasUnsavedChanges; }
            // The parameterless call takes the caller's name, so the event reports
            // HasUnsavedChanges; nothing else in this class sets the flag.
            set { _HasUnsavedChanges = value; NotifyPropertyChanged(); }
        }
    }
}
