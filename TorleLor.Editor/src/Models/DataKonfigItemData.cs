/*
 * Saved editor item for a clsDataKonfig. It keeps the model GUID, the konfig's sName, a display
 * name, and maps of IO GUIDs to names; the clsDataKonfig object itself is not serialized. The
 * constructor copies these values from the konfig, and the overrides return the map keys as the
 * item's IO IDs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using SiMon_Classes;
using System.Diagnostics;

#nullable enable

namespace TorleLor.Editor.Models;

[JsonObject(MemberSerialization.OptIn)]
public class DataKonfigItemData : DataItemBase
{
	[JsonProperty]
	public Guid ModelID { get; set; } = Guid.Empty;
	[JsonProperty]
	public string DataKonfigSName { get; set; }

	private string _DisplayName = "";
	/// <summary>
	/// SetProperty raises a change notification on rename; the other members here do not notify.
	/// </summary>
	[JsonProperty]
	public string DisplayName
	{
		get => _DisplayName;
		set => SetProperty(ref _DisplayName, value);
	}
	
	[JsonProperty]
	public Dictionary<Guid, string> Inputs { get; set; } = new();
	[JsonProperty]
	public Dictionary<Guid, string> Outputs { get; set; } = new();
	[JsonProperty]
	public bool IsReadOnly { get; set; } = false;

	public clsDataKonfig DataKonfig { get; set; }

	public DataKonfigItemData()
	{
	}

	public DataKonfigItemData(Guid id,Guid modelId, clsDataKonfig datakonfig, (double x, double y) coordinates, IEnumerable<IOItemData> inputs, IEnumerable<IOItemData> outputs,string? displayName = null)
		:base(id,coordinates)
	{
		var name = datakonfig.sName;

		ID = id;
		ModelID = modelId;
		DataKonfigSName = name;
		DataKonfig = datakonfig;
		DisplayName = displayName??name;

		// Only the first element of each sequence is used, and an empty sequence leaves its
		// dictionary empty.
		var input = inputs.FirstOrDefault();
		var output = outputs.FirstOrDefault();

		if (input != null)
		{
			var ID = input.ID;
			if (ID != default)
			{
				// IsReadOnly follows the hidden flag of that first input and stays false when
				// there is none.
				IsReadOnly = input.IsHidden;
				Inputs.Add(ID, input.IOName);
			}
			else
			{
				Trace.TraceInformation("ID was null, can not add to inputs");
			}
		}

		if (output != null)
		{
			var ID = output.ID;
			if (ID != default)
			{
				Outputs.Add(ID, output.IOName);
			}
			else
			{
				Trace.TraceInformation("ID was null, can not add to outputs");
			}
		}
	}

	//Having these virtual functions allows us to process the data items based on the type of data item
	public override List<Guid> GetInputIDs()
	{
		return Inputs.Keys.ToList();
	}

	public override List<Guid> GetOutputIDs()
	{
		return Outputs.Keys.ToList();	
	}

	protected override string GetDescription()
	{
		return $"DataKonfig: {DataKonfigSName}";
	}

	public bool DoesFilterStringMatch(string filter)
	{
		// An empty, whitespace or "*" filter matches everything. Any other filter is a
		// case-insensitive substring test on the sName, and a null sName never matches.
		if (string.IsNullOrWhiteSpace(filter)) return true;
		else if (filter.Equals("*"))return true;
		else if (DataKonfigSName?.Contains(filter,StringComparison.InvariantCultureIgnoreCase) ?? false) return true;
		
		else return false;
	}
}
