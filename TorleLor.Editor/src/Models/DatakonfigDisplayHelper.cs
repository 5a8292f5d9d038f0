/*
 * Display model for a datakonfig entry that adds an existence flag, the sName and the data type as
 * change-notifying properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

#nullable enable

namespace TorleLor.Editor.Models;

public partial class DatakonfigDisplayHelper : ItemDisplayHelper
{
	[ObservableProperty]
	private bool _Exists;

	[ObservableProperty]
	private string _SName = string.Empty;

	[ObservableProperty]
	private string _DataType = string.Empty;

	public DatakonfigDisplayHelper()
	{

	}
}
