/*
 * Bindable view of the two ends of a connection. CommunityToolkit generates change-notifying
 * properties such as SourceName and TargetType from the underscored fields, and each starts as an
 * empty string. Validity and its reason are fixed at construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;

#nullable enable

namespace TorleLor.Editor.Models;

public partial class ConnectionDisplayHelper : ObservableObject
{
	[ObservableProperty]
	private string _SourceName = string.Empty;

	[ObservableProperty]
	private string _SourcePropertyName = string.Empty;

	[ObservableProperty]
	private string _SourceType = string.Empty;

	[ObservableProperty]
	private string _TargetName = string.Empty;

	[ObservableProperty]
	private string _TargetPropertyName = string.Empty;

	[ObservableProperty]
	private string _TargetType = string.Empty;

	/// <summary>
	/// The reason defaults to an empty string, which suits a valid connection.
	/// </summary>
	public ConnectionDisplayHelper(bool isValidConnection, string invalidConnectionReason = "")
	{
		IsValidConnection = isValidConnection;
		InvalidConnectionReason = invalidConnectionReason;
	}

	public bool IsValidConnection { get; }
	public string InvalidConnectionReason { get; }

}
