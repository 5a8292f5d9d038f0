/*
 * Holds the bindable state of one notification and reports its lifecycle to listeners through
 * events rather than acting on itself. StartHidingNotification raises StartHiding,
 * HideNotification raises Hiding, and ShowDetails raises DetailsRequest only once HasDetails is
 * true. None of these methods sets HidingHasStarted or IsHidden.
 */
using System;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace SiMon_Common.Services.Notifications;

public partial class Notification : ObservableObject
{
	public event EventHandler<EventArgs> StartHiding;
	public event EventHandler<EventArgs> Hiding;

	public event EventHandler<EventArgs> DetailsRequest;


	[ObservableProperty] private bool _HidingHasStarted;
	[ObservableProperty] private bool _IsHidden;
	[ObservableProperty] private bool _CanBeHiddenBySelecting = true;
	[ObservableProperty] private bool _HasHeader = true;
	[ObservableProperty] private string _Header = string.Empty;
	[ObservableProperty] private string _Message = string.Empty;
	[ObservableProperty] private DateTime _Timestamp = DateTime.Now;
	[ObservableProperty] private NotificationType _NotificationType = NotificationType.Information;
	[ObservableProperty] private bool _HasDetails;
	[ObservableProperty] private string _DetailDescription = "Details";
	[ObservableProperty] private NotificationDetails _Details;


	[RelayCommand]
	protected internal void StartHidingNotification()
	{
		StartHiding?.Invoke(this, EventArgs.Empty);
	}


	[RelayCommand]
	protected internal void ShowDetails()
	{
		// Requests are dropped until HasDetails is set, which SetDetails does together with
		// Details.
		if (!HasDetails) return;

		DetailsRequest?.Invoke(this, EventArgs.Empty);
	}


	protected internal void HideNotification()
	{
		Hiding?.Invoke(this, EventArgs.Empty);
	}


	protected internal void SetNotificationType(NotificationType notificationType)
	{
		NotificationType = notificationType;
	}


	protected internal void SetDetails(NotificationDetails details, string detailDescription = "Details")
	{
		// HasDetails is set alongside Details so ShowDetails starts forwarding requests; the
		// description is "Details" when omitted.
		HasDetails = true;
		Details = details;
		DetailDescription = detailDescription;
	}
}
