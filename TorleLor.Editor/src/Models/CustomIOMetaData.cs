/*
 * Editable description of a custom IO point: name, integer position and angle, a length
 * multiplier, line visibility and the input or output kind. Each value is a change-notifying
 * property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;

#nullable enable

namespace TorleLor.Editor.Models;

public partial class CustomIOMetaData : ObservableObject
{
	[ObservableProperty]
	private string _Name = "";

	[ObservableProperty]
	private int _X = 0;

	[ObservableProperty]
	private int _Y = 0;

	[ObservableProperty]
	private int _Angle = 0;

	[ObservableProperty]
	private double _LengthMultiplier = 0;

	[ObservableProperty]
	private bool _ShowLine = true;

	[ObservableProperty]
	private IOElementType _IOType = IOElementType.Input;
}
