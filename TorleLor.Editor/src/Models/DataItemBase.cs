/*
 * Base for placed editor items: a GUID and an X/Y position, each raising change notifications
 * through generated properties. Subclasses supply the text for ItemDescription and may report the
 * IO GUIDs they own; the base reports none.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

#nullable enable

namespace TorleLor.Editor.Models;

public abstract partial class DataItemBase : ObservableObject
{
	/// <summary>
	/// The ID is not read from or written to JSON, so a deserialized item keeps Guid.Empty until
	/// its ID is set.
	/// </summary>
	[ObservableProperty]
	[property: JsonIgnore]
	private Guid _ID = Guid.Empty;

	[JsonIgnore]
	public string ItemDescription => GetDescription();

	[ObservableProperty]
	[property: JsonProperty]
	private double _X = 0;

	[ObservableProperty]
	[property: JsonProperty]
	private double _Y = 0;

	protected DataItemBase()
	{
	}

	protected DataItemBase(Guid id, double x, double y)
	{
		ID = id;
		X = x;
		Y = y;
	}

	protected DataItemBase(Guid id, (double x, double y) coordinates)
	{
		ID = id;
		X = coordinates.x;
		Y = coordinates.y;
	}

	public (double X, double Y) Coordinates => (X, Y);

	//Having these virtual functions allows us to process the data items based on the type of data item
	public virtual List<Guid> GetInputIDs()
	{
		return new List<Guid>();
	}

	public virtual List<Guid> GetOutputIDs()
	{
		return new List<Guid>();
	}

	/// <summary>
	/// Uses the generated X and Y setters, so each coordinate raises its own change notification.
	/// </summary>
	public void UpdateCoordinates((double X,double Y) coordinates)
	{
		X= coordinates.X;
		Y = coordinates.Y;
	}
	protected abstract string GetDescription();
}
