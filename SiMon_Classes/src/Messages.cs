/*
 * Holds rules for a rule engine, each with its condition details and result entries, plus display
 * schema records, as XML-serializable objects that raise change notifications. A rule's deployment
 * comparison checks its own marked properties through ShallowCompareHelper, then pairs its details
 * and its results by identifier and compares each pair the same way. Any difference shows up as
 * one of the rule's properties in the returned UnequalPropertyValueInfo. Detail and result
 * identifiers are built from refsName and ID, so the caller must fill both before a comparison
 * means anything. Property setters notify with their own property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    /// <summary>
    /// A rule is identified by sName alone. That name is also what refsName in its details and
    /// results carries, so renaming the rule does not re-key its children.
    /// </summary>
    public class clsRegel : INotifyPropertyChanged, IDevOpsChangeable<clsRegel>
    {
        #region "INotifyPropertyChanged"
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// No caller passes a name, so the compiler supplies the calling property's name as
        /// PropertyName.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String info = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        #endregion

        public string GetIdentifier()
        {
            return sName;
        }

        /// <summary>
        /// Only the first value is used and any others are ignored. A null or empty array leaves
        /// sName unchanged.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
            if (identifierValues == null || identifierValues.Length == 0)
            {
                return;
            }
            sName = identifierValues[0];
        }
        public DevOpsSaveType GetDevOpsSaveType() => DevOpsSaveType.Rule;

        /// <summary>
        /// other must be non-null with non-null RegelDetails and RegelErg, because they are
        /// dereferenced directly. The result is either True or one UnequalPropertyValueInfo that
        /// lists every differing property of this rule. A child difference adds only RegelDetails
        /// or RegelErg, not the child's own properties.
        /// </summary>
        public OneOf.OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsRegel other)
        {
            var shallowResult = ShallowCompareHelper.AreShallowEqual(this, other);
            UnequalPropertyValueInfo unequalties = default;
            var unequalPropertyValues = new List<PropertyInfo>();
            var nestedRuleDetailsUnequal = false;
            var nestedRuleResultsUnequal = false;
            var trueValue = default(OneOf.Types.True);


            // The out variables are shared with the child loops below. Only the list built here
            // carries the differences forward, not unequalties.
            if (shallowResult.TryPickT1(out unequalties, out trueValue))
            {
                unequalPropertyValues.AddRange(unequalties.UnequalProperties);
            }

            //now we compare the child details
            var rdetails = this.RegelDetails.OrderBy(x => x.GetIdentifier()).ToList();
            var otherRdetails = other.RegelDetails.OrderBy(x => x.GetIdentifier()).ToList();

            // A count mismatch is enough on its own, but the loop still compares the overlapping
            // pairs. For example, details [R_1, R_2] against [R_1] flags RegelDetails here and
            // then compares only R_1 with R_1.
            if (rdetails.Count != otherRdetails.Count)
                nestedRuleDetailsUnequal = true;

            for (int i = 0; i < rdetails.Count && i < otherRdetails.Count; i++)
            {
                var rdetail = rdetails[i];
                var otherRdetail = otherRdetails[i];
                // After sorting, a missing or extra child shifts every later pair. For example,
                // [R_1, R_3] against [R_2, R_3] mismatches at index 0, so this check catches added
                // and removed children, not only changed ones.
                if (!string.Equals(rdetail.GetIdentifier(), otherRdetail.GetIdentifier()))
                    nestedRuleDetailsUnequal = true;

                var res = rdetail.ShallowEquals(otherRdetail);
                if (res.TryPickT1(out unequalties, out trueValue))
                    nestedRuleDetailsUnequal = true;
            }

            //now we compare the child result details
            var rresult = this.RegelErg.OrderBy(x => x.GetIdentifier()).ToList();
            var otherRresult = other.RegelErg.OrderBy(x => x.GetIdentifier()).ToList();

            if (rresult.Count != otherRresult.Count)
                nestedRuleResultsUnequal = true;

            for (int i = 0; i < rresult.Count && i < otherRresult.Count; i++)
            {
                var rergebnis = rresult[i];
                var otherRergebnis = otherRresult[i];
                if (!string.Equals(rergebnis.GetIdentifier(), otherRergebnis.GetIdentifier()))
                    nestedRuleResultsUnequal = true;

                var res = rergebnis.ShallowEquals(otherRergebnis);
                if (res.TryPickT1(out unequalties, out trueValue))
                    nestedRuleResultsUnequal = true;
            }

            // Each collection property is added at most once, however many children differ,
            // because the flags are only booleans.
            if (nestedRuleDetailsUnequal)
                unequalPropertyValues.Add(typeof(clsRegel).GetProperty(nameof(clsRegel.RegelDetails)));
            if (nestedRuleResultsUnequal)
                unequalPropertyValues.Add(typeof(clsRegel).GetProperty(nameof(clsRegel.RegelErg)));

            if (unequalPropertyValues.Count > 0)
                return new UnequalPropertyValueInfo(typeof(clsRegel), unequalPropertyValues);
            else
            {
                // trueValue may have been overwritten by the TryPickT1 calls above. It is reset so
                // the returned True does not depend on what the last comparison left in it.
                trueValue = default;
                return trueValue; //true
            }
        }
        /// <summary>
        /// Builds a one-property difference report for clsRegel. If propertyName does not match a
        /// public property, GetProperty returns null and that null ends up in the list.
        /// </summary>
        private static UnequalPropertyValueInfo GetUnequalPropertyValueForPropertyName(string propertyName)
        {

            var prop = typeof(clsRegel).GetProperty(propertyName);
            var info = new UnequalPropertyValueInfo(typeof(clsRegel), new List<PropertyInfo>() { prop });
            return info;
        }


        #region "Regel"
        /// <summary>
        /// ID and sName carry no ShallowEqualProperty attribute, so two rules that differ only in
        /// database ID or name can still compare as equal by properties.
        /// </summary>
        private long m_ID;
        private string m_sName;
        private string m_BOperator;
        private string m_TTargetDataKonfig;
        private RegelCTyp m_TTyp;
        private string m_TValue;
        private string m_FTargetDataKonfig;
        private RegelCTyp m_FTyp;
        private string m_FValue;
        private long m_IstAktiv;
        private long m_Stufe;
        private long m_FehlerKreis;
        private long m_istOnline;
        /// <summary>
        /// The T* fields and the F* fields form two parallel sets, each made of a target data
        /// configuration, a value type and a value.
        /// </summary>
        private bool m_TriggerAlways;

        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableCollection<clsRegelDetail> _RegelDetails;
        /// <summary>
        /// The setter replaces the collection without notifying. ShallowEquals fails with a
        /// NullReferenceException if it is set to null.
        /// </summary>
        public ObservableCollection<clsRegelDetail> RegelDetails
        {
            get { return _RegelDetails; }
            set { _RegelDetails = value; }
        }
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableCollection<clsRegelErg> _RegelErg;
        public ObservableCollection<clsRegelErg> RegelErg
        {
            get { return _RegelErg; }
            set { _RegelErg = value; }
        }
        /// <summary>
        /// Public field rather than property, excluded from XML serialization and from comparison,
        /// so its contents are never persisted through XmlSerializer.
        /// </summary>
        [XmlIgnore()] public ObservableCollection<String> UsedDKColl;

        /// <summary>
        /// The Description attributes hold display text. _nix is 0, so a new rule's TTyp and FTyp,
        /// and a new detail's CTyp, start as _nix.
        /// </summary>
        public enum RegelCTyp
        {
            [Description("nix")] _nix = 0,
            [Description("Wert")] _Wert = 1,
            [Description("DataKonfig")] _DataKonfig = 2,
            [Description("Meldung")] _Meldung = 3,
            [Description("Formel")] _Formel = 4,
            [Description("Export")] _Export = 5,
            [Description("Macro")] _Macro = 6
        }

        /// <summary>Constructor of clsRegel</summary>
        public clsRegel()
        {
            // Strings start as empty rather than null so comparisons and identifiers work on a new
            // object. The numeric and enum fields keep their zero defaults.
            RegelDetails = new ObservableCollection<clsRegelDetail>();
            RegelErg = new ObservableCollection<clsRegelErg>();
            UsedDKColl = new ObservableCollection<string>();
            m_sName = "";
            m_BOperator = "";
            m_TTargetDataKonfig = "";
            m_TValue = "";
            m_FTargetDataKonfig = "";
            m_FValue = "";
        }

        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; NotifyPropertyChanged(); }
        }

        public string sName
        {
            get { return m_sName; }
            set { m_sName = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string BOperator
        {
            get { return m_BOperator; }
            set { m_BOperator = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string TTargetDataKonfig
        {
            get { return m_TTargetDataKonfig; }
            set { m_TTargetDataKonfig = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public RegelCTyp TTyp
        {
            get { return m_TTyp; }
            set { m_TTyp = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string TValue
        {
            get { return m_TValue; }
            set { m_TValue = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string FTargetDataKonfig
        {
            get { return m_FTargetDataKonfig; }
            set { m_FTargetDataKonfig = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public RegelCTyp FTyp
        {
            get { return m_FTyp; }
            set { m_FTyp = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string FValue
        {
            get { return m_FValue; }
            set { m_FValue = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public long IstAktiv
        {
            get { return m_IstAktiv; }
            set { m_IstAktiv = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Stufe and FehlerKreis are left out of XML serialization, so they are lost on an XML
        /// round trip and must be filled from elsewhere after deserializing.
        /// </summary>
        [XmlIgnore()]
        public long Stufe
        {
            get { return m_Stufe; }
            set { m_Stufe = value; NotifyPropertyChanged(); }
        }

        [XmlIgnore()]
        public long FehlerKreis
        {
            get { return m_FehlerKreis; }
            set { m_FehlerKreis = value; NotifyPropertyChanged(); }
        }
        /// <summary>
        /// Unlike the other setters, this one raises no PropertyChanged, and the property is not
        /// part of the comparison.
        /// </summary>
        public long istOnline
        {
            get { return m_istOnline; }
            set { m_istOnline = value; }
        }
        [ShallowEqualProperty(true, false)]
        public bool TriggerAlways
        {
            get { return m_TriggerAlways; }
            set { m_TriggerAlways = value; NotifyPropertyChanged(); }
        }
        #endregion "Regel"
    }

    /// <summary>
    /// A single condition of a rule, linked to its rule through refsName. Only COperator,
    /// refDataKonfig, CTyp and CValue take part in the comparison.
    /// </summary>
    public class clsRegelDetail : INotifyPropertyChanged, IDevOpsChangeable<clsRegelDetail>
    {
        #region "INotifyPropertyChanged"
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String info = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        #endregion
        /// <summary>
        /// For example, refsName "Alarm1" and ID 7 give "Alarm1_7". Two details of the same rule
        /// with equal IDs get the same identifier, and their order after sorting is then the order
        /// they had in the collection.
        /// </summary>
        public string GetIdentifier()
        {
            return $"{refsName}_{ID}";
        }

        /// <summary>
        /// Intentionally empty. The identifier is derived from refsName and ID, so callers must set
        /// those properties instead, and calls to this method change nothing.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
        }
        public OneOf.OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsRegelDetail other) => ShallowCompareHelper.AreShallowEqual(this, other);
        public DevOpsSaveType GetDevOpsSaveType() => DevOpsSaveType.RuleDetail;


        #region "Detail"
        private long m_ID;
        private string m_refsName;
        private string m_COperator;
        private string m_refDataKonfig;
        private clsRegel.RegelCTyp m_CTyp;
        private string m_CValue;
        private long m_istOnline;
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; NotifyPropertyChanged(); }
        }
        public string refsName
        {
            get { return m_refsName; }
            set { m_refsName = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string COperator
        {
            get { return m_COperator; }
            set { m_COperator = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string refDataKonfig
        {
            get { return m_refDataKonfig; }
            set { m_refDataKonfig = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public clsRegel.RegelCTyp CTyp
        {
            get { return m_CTyp; }
            set { m_CTyp = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string CValue
        {
            get { return m_CValue; }
            set { m_CValue = value; NotifyPropertyChanged(); }
        }

        public long istOnline
        {
            get { return m_istOnline; }
            set { m_istOnline = value; }
        }

        /// <summary>Constructor of clsRegelDetail</summary>
        public clsRegelDetail()
        {
            // m_CTyp and m_ID keep their defaults (_nix and 0), so a fresh detail's identifier is
            // "_0".
            m_refsName = "";
            m_COperator = "";
            m_refDataKonfig = "";
            m_CValue = "";
        }
        #endregion "Detail"
    }

    /// <summary>
    /// A result entry of a rule, linked through refsName. Pos takes part in the comparison, so
    /// moving an entry to another position counts as a change even when its content is the same.
    /// </summary>
    public class clsRegelErg : INotifyPropertyChanged, IDevOpsChangeable<clsRegelErg>
    {
        #region "INotifyPropertyChanged"
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String info = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        #endregion
        /// <summary>
        /// Same "refsName_ID" form as clsRegelDetail, and ShallowEquals in clsRegel sorts results
        /// by this identifier, not by Pos.
        /// </summary>
        public string GetIdentifier()
        {
            return $"{refsName}_{ID}";
        }

        /// <summary>
        /// Intentionally empty, because the identifier is derived from refsName and ID.
        /// </summary>
        public void SetIdentifier(params string[] identifierValues)
        {
        }
        public OneOf.OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsRegelErg other) => ShallowCompareHelper.AreShallowEqual(this, other);
        public DevOpsSaveType GetDevOpsSaveType() => DevOpsSaveType.RuleResult;

        #region "Ergebnis"
        private long m_ID;
        private long m_Pos;
        private string m_refsName;
        /// <summary>
        /// ErgTyp is a plain bool, while RegTyp holds the value type of ErgValue as a RegelCTyp.
        /// </summary>
        private bool m_ErgTyp;
        private clsRegel.RegelCTyp m_RegTyp;
        private string m_ErgValue;
        private string m_TargetDataKonfig;

        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public long Pos
        {
            get { return m_Pos; }
            set { m_Pos = value; NotifyPropertyChanged(); }
        }

        public string refsName
        {
            get { return m_refsName; }
            set { m_refsName = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public bool ErgTyp
        {
            get { return m_ErgTyp; }
            set { m_ErgTyp = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public clsRegel.RegelCTyp RegTyp
        {
            get { return m_RegTyp; }
            set { m_RegTyp = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string ErgValue
        {
            get { return m_ErgValue; }
            set { m_ErgValue = value; NotifyPropertyChanged(); }
        }

        [ShallowEqualProperty(true, false)]
        public string TargetDataKonfig
        {
            get { return m_TargetDataKonfig; }
            set { m_TargetDataKonfig = value; NotifyPropertyChanged(); }
        }

        /// <summary>Constructor of clsRegelErg</summary>
        public clsRegelErg()
        {
            // Pos, ErgTyp and RegTyp keep their defaults of 0, false and _nix.
            m_refsName = "";
            m_ErgValue = "";
            m_TargetDataKonfig = "";
        }
        #endregion "Ergebnis"
    }

    /// <summary>
    /// A display schema with its list of detail entries. It has no identifier or comparison
    /// methods, so it takes no part in the rule comparison.
    /// </summary>
    public class clsSchema : INotifyPropertyChanged
    {
        #region "INotifyPropertyChanged"
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String info = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        #endregion

        /// <summary>
        /// Members start at 1, so the value 0 matches no member of SchemaTyp.
        /// </summary>
        public enum SchemaTyp
        {
            DiagrammLinie = 1,
            Uebersicht = 2,
            Werteliste = 3,
            ValChanger = 4,
            BoolChanger = 5
        }

        public clsSchema()
        {
            // This is a constructor for initializing the object
            Werte = new ObservableCollection<clsSchemaDetail>();
        }
        /// <summary>
        /// Only Werte is set by the constructor. Bez, sName and bXAML start as null, unlike the
        /// empty-string defaults of the rule classes.
        /// </summary>
        private long m_ID;
        private string m_Bez;
        private long m_Typ;
        private string m_sName;
        private string m_bXAML;
        private long m_vergangenheit;
        private long m_zukunft;
        private long m_refBild;
        private Int32 m_timerInterval;
        /// <summary>
        /// Public field created in the constructor. Replacing it raises no notification.
        /// </summary>
        public ObservableCollection<clsSchemaDetail> Werte;
        private long m_istOnline;
        private long m_backup;

        /// <summary>
        /// This setter, like those of istOnline and backup, raises no PropertyChanged, so bound
        /// views do not update when these values change.
        /// </summary>
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Bez
        {
            get { return m_Bez; }
            set { m_Bez = value; NotifyPropertyChanged(); }
        }
        /// <summary>
        /// Stored as long rather than SchemaTyp, so any number is accepted and nothing checks it
        /// against the enum.
        /// </summary>
        public long Typ
        {
            get { return m_Typ; }
            set { m_Typ = value; NotifyPropertyChanged(); }
        }
        public string sName
        {
            get { return m_sName; }
            set { m_sName = value; NotifyPropertyChanged(); }
        }

        public string bXAML
        {
            get { return m_bXAML; }
            set { m_bXAML = value; NotifyPropertyChanged(); }
        }
        public long vergangenheit
        {
            get { return m_vergangenheit; }
            set { m_vergangenheit = value; NotifyPropertyChanged(); }
        }
        public long zukunft
        {
            get { return m_zukunft; }
            set { m_zukunft = value; NotifyPropertyChanged(); }
        }
        public long refBild
        {
            get { return m_refBild; }
            set { m_refBild = value; NotifyPropertyChanged(); }
        }
        /// <summary>
        /// The only Int32 value in the schema. All other numeric fields are long.
        /// </summary>
        public Int32 timerInterval
        {
            get { return m_timerInterval; }
            set { m_timerInterval = value; NotifyPropertyChanged(); }
        }
        public long istOnline
        {
            get { return m_istOnline; }
            set { m_istOnline = value; }
        }
        public long backup
        {
            get { return m_backup; }
            set { m_backup = value; }
        }
    }
}
