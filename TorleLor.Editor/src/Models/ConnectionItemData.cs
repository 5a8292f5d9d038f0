/*
 * Saved connection between two IO points, stored as the GUIDs of its input and output.
 */
using Newtonsoft.Json;

#nullable enable

namespace TorleLor.Editor.Models;

[JsonObject(MemberSerialization.OptIn)]
public class ConnectionItemData : DataItemBase
{
	[JsonProperty]
	public Guid InputID { get; set; }
	[JsonProperty]
	public Guid OutputID { get; set; }

	public ConnectionItemData()
	{
	}

	/// <summary>
	/// ID is ignored by JSON in the base class, so only InputID, OutputID, X and Y are saved; X and
	/// Y stay 0 here.
	/// </summary>
	public ConnectionItemData(Guid id, Guid inputID, Guid outputID)
		:base()
	{
		ID = id;
		InputID = inputID;
		OutputID = outputID;
	}

	protected override string GetDescription()
	{
		return $"Connection between input {InputID} and output {OutputID}";
	}
}
