/*
 * Extension helpers that classify a clsDataKonfig by its value type or by its name and ID, and
 * check a string value against the config's value type. The trigger and system names are fixed
 * sets, compared case-sensitively by the default string comparer.
 */
using System;
using System.Collections.Generic;
using static SiMon_Classes.clsDataKonfig;
using static SiMon_Classes.modValuePlausibility;

namespace SiMon_Classes
{
	using DataKonfigTyp = SiMon_Classes.clsDataKonfig.DataKonfigTyp;

	public static class modDataKonfigExtensions
	{
		/// <summary>
		/// Every entry starts with "@", so each trigger name also passes the prefix check in
		/// IsSystemDK.
		/// </summary>
		private static HashSet<string> _TriggerDKNames = new HashSet<string>
		{
			"@100Ms",
			"@Sekunde",
			"@Minute",
			"@Stunde",
			"@Tag",
			"@Monat",
			"@Jahr",
			"@OnStartUp",
			"@OnStartUp+10",
			"@OnStartUp+30",
			"@OnStartUp+60",
			"@OnStartUp+300",
			"@DateTime"
		};

		private static HashSet<string> _SystemDKNames = new HashSet<string>
		{
			"xNetSqlExecute",
			"xNetCommandLineExecute",
			"xNetStartUpLog",
			"xNetPushHostLogs",
			"xSmartGrid",
			"xInterfaceModBusSlaveXAML",
			"xInterfaceModBusMasterXAML",
			"xInterfaceBACNetServerXAML",
			"xInterfaceBACNetXAML",
			"xInterfaceKNXReadXAML",
			"xInterfaceKNXWriteXAML",
			"xInterfaceBeckhoffReadXAML",
			"xInterfaceBeckhoffWriteXAML",
			"xInterfaceTAXAML",
			"xUserCreatedDataKonfigs"
		};

		public static void SetLastValueUpdate(this clsDataKonfig dk, DateTime lastValueUpdate)
		{
			dk.lastvalueupdate = lastValueUpdate;
		}

		/// <summary>
		/// This function checks whether or not the current value can successfully be stored in the datakonfig.
		/// Numeric values for example should not be stored in a value of type string.
		/// </summary>
		public static bool HasValueCorrectFormat(this clsDataKonfig dk, string value)
		{
			// A null value or a null config is rejected before the type-specific check runs.
			if (value is null)
			{
				return false;
			}

			if (dk is null)
			{
				return false;
			}

			var dkValueTyp = dk.valuetyp;
			return HasDKValueCorrectFormat(dkValueTyp, value);
		}

		/// <summary>
		/// _Bool counts as numeric alongside _Integer and _Numeric; any other type returns false.
		/// </summary>
		public static bool IsNumericDK(this clsDataKonfig dk)
        {
            var dkType = dk.valuetyp;

            switch (dkType)
            {
                case DataKonfigTyp._Bool:
                case DataKonfigTyp._Integer:
                case DataKonfigTyp._Numeric:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsTextBasedDK(this clsDataKonfig dk)
        {
            var dkType = dk.valuetyp;
            switch (dkType)
            {
                case DataKonfigTyp._String:
                case DataKonfigTyp._XAML:
                // DateTime configs are grouped with string and XAML configs as text-based.
                case DataKonfigTyp._DateTime:
                    return true;
                default:
                    return false;
            }
        }

		public static bool IsTriggerDK(this clsDataKonfig dk)
        {
            var dkName = dk.sName;
            return _TriggerDKNames.Contains(dkName);
        }

		public static bool IsSystemDK(this clsDataKonfig dk)
		{
			var dkName = dk.sName;
			var dkID = dk.ID;

			// The checks run from cheapest to most expensive: any name starting with "@", then the
			// two reserved IDs, then the fixed name list. dkName must not be null, because
			// StartsWith is called on it directly.
			if (dkName.StartsWith("@", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			if (dkID == SystemDKID || dkID == -999)
			{
				return true;
			}

			if (_SystemDKNames.Contains(dkName))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the shared set itself, not a copy, so changes made by a caller also change what
		/// IsTriggerDK accepts.
		/// </summary>
		public static HashSet<string> GetTriggerDKNames()
        {
            return _TriggerDKNames;
        }
    }
}
