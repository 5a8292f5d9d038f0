/*
 * Builds the text of a custom macro from state collected by its setters, which can be called in
 * any order before generating. The header line is the meta prefix followed by a JSON serialisation
 * of a clsMacroMetaData holding the configured ID, the CustomMacro type and the trigger names.
 * When both a value source and a value target were set, a second line assigns the source's macro
 * value to the target.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SiMon_Classes
{
	public class clsCustomTriggerMacroMetaDataGenerator : ICustomTriggerMacroMetaDataGenerator
	{
		/// <summary>
		/// SetTrigger clears this list before adding, so it holds at most one name.
		/// </summary>
		private List<string> _TriggerDKCollection;
		private string _MacroConfigID;
		/// <summary>
		/// Separate flags record whether a setter ran, so a target or source set to an empty name
		/// still counts as set.
		/// </summary>
		private bool _ValueTargetDKHasBeenSet;
		private bool _ValueSourceDKHasBeenSet;
		private string _ValueTargetDK;
		private string _ValueSourceDK;

		private const string _MetaFormat = "'meta: {0}";
		private const string _TriggerFormat = "SI.MacroWert(\"{0}\") = SI.MacroWert(\"{1}\")";

		public clsCustomTriggerMacroMetaDataGenerator()
		{
			_TriggerDKCollection = new List<string>();
			_MacroConfigID = "";

			_ValueTargetDKHasBeenSet = false;
			_ValueSourceDKHasBeenSet = false;
			_ValueTargetDK = "";
			_ValueSourceDK = "";
		}

		public void UpdateMacroConfigID(string id)
		{
			_MacroConfigID = id;
		}

		public void UpdateMacroConfigID(System.Guid id)
		{
			_MacroConfigID = id.ToString();
		}

		// trigger
		public void SetTrigger(string dksname)
		{
			_TriggerDKCollection.Clear();
			_TriggerDKCollection.Add(dksname);
		}

		public void SetTrigger(clsDataKonfig dk)
		{
			SetTrigger(dk.sName);
		}

		// value target
		public void SetValueTargetDataKonfig(string dksname)
		{
			_ValueTargetDK = dksname;
			_ValueTargetDKHasBeenSet = true;
		}
		public void SetValueTargetDataKonfig(clsDataKonfig dk)
		{
			SetValueTargetDataKonfig(dk.sName);
		}

		// value source
		public void SetValueSourceDataKonfig(string dksname, bool isTrigger = true)
		{
			_ValueSourceDK = dksname;
			_ValueSourceDKHasBeenSet = true;

			// By default the source also becomes the only trigger, replacing any trigger set
			// earlier.
			if (isTrigger)
			{
				this.SetTrigger(dksname);
			}
		}
		public void SetValueSourceDataKonfig(clsDataKonfig dk, bool isTrigger = true)
		{
			SetValueSourceDataKonfig(dk.sName, isTrigger);
		}

		public string GenerateMacroMetaDataString()
		{
			var metaModel = GenerateMacroMetaData();
			var serialisedMetaData = JsonConvert.SerializeObject(metaModel);

			if (string.IsNullOrWhiteSpace(serialisedMetaData))
			{
				return null;
			}

			return string.Format(_MetaFormat, serialisedMetaData);
		}

		public clsMacroMetaData GenerateMacroMetaData()
		{
			var result = new clsMacroMetaData()
			{
				ID = _MacroConfigID,
				MetaMacroType = MetaMacroType.CustomMacro,
			};

			foreach (var dkName in _TriggerDKCollection)
			{
				result.MacroTriggerDKs.Add(dkName);
			}

			return result;
		}

		// combine
		public bool TryGenerateFullMacroCode(ref string output)
		{
			string macroMetaData = GenerateMacroMetaDataString();

			if (_ValueTargetDKHasBeenSet && _ValueSourceDKHasBeenSet)
			{
				// For example, target "A" and source "B" give SI.MacroWert("A") =
				// SI.MacroWert("B") on the line after the meta header.
				string macroCode = string.Format(_TriggerFormat, _ValueTargetDK, _ValueSourceDK);
				output = macroMetaData + System.Environment.NewLine + macroCode;
			}
			else
			{
				output = macroMetaData;
			}

			// Returns false only when the combined text is null or blank.
			return !string.IsNullOrWhiteSpace(output);
		}
	}
}
