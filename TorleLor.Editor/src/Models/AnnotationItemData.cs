/*
 * Annotation item for the editor canvas, saved with opt-in JSON so only members marked
 * JsonProperty are written. The parameterized constructor passes id and position to DataItemBase
 * and sets the text, size and image flag. The base ItemDescription reads its text from
 * GetDescription.
 */
using Newtonsoft.Json;
using SiMon_Classes;
using SiMon_Common.Enums;
using System.ComponentModel;

#nullable enable

namespace TorleLor.Editor.Models;

[JsonObject(MemberSerialization.OptIn)]
public class AnnotationItemData : DataItemBase
{
	[JsonProperty]
	public string AnnotationString { get; set; }

	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(null)]
	public double HeightValue { get; set; }

	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(null)]
	public double WidthValue { get; set; }

	/// <summary>
	/// Colors stay null unless set, and a null color is left out of the JSON.
	/// </summary>
	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(null)]
	public string ForegroundColor { get; set; }

	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(null)]
	public string BackgroundColor { get; set; }

	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(null)]
	public FontWeightSetting FontWeight { get; set; }

	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(null)]
	public double FontSize { get; set; } = 12;

	[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
	[DefaultValue(false)]
	public bool IsImage { get; set; } = false;

	/// <summary>
	/// Newtonsoft.Json uses this constructor to create the object before it fills the JsonProperty
	/// members.
	/// </summary>
	public AnnotationItemData()
	{
	}

	/// <summary>
	/// Style members keep their initial values here, so FontSize starts at 12 and both colors stay
	/// null.
	/// </summary>
	public AnnotationItemData(Guid id, string annotation, (double,double) coordinates,double heightValue,double widthValue,bool isImage=false)
		:base(id,coordinates)
	{
		AnnotationString = annotation;
		HeightValue = heightValue;
		WidthValue = widthValue;
		IsImage = isImage;
	}

	/// <summary>
	/// Passes the annotation text to Truncate with a limit of 20 and a ".." marker.
	/// </summary>
	protected override string GetDescription()
	{
		return $"Annotation: {AnnotationString.Truncate(20, "..")}";
	}
}
