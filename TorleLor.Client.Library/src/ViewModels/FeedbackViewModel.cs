/*
 * Sends a feedback message through the simulation API. SendFeedbackEmail needs a non-blank header
 * and content. It copies both, sets IsFeedbackAllowed to false with FeedbackUnavailableUntilDate
 * two minutes ahead, then awaits the API call and shows a success message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AspNetCore.Http;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels;

public partial class FeedbackViewModel : SimulationClientBaseViewModel
{
    public FeedbackViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
    {
    }

    public override string ViewModelTitle => "Feedback";
    [ObservableProperty] public partial string FeedbackContent { get; set; } = "";
    [ObservableProperty] public partial string FeedbackHeader { get; set; } = "EnergyBuilder: Feedback";
    [ObservableProperty] public partial bool IsFeedbackAllowed { get; set; } = true;

    [ObservableProperty] public partial DateTime FeedbackUnavailableUntilDate { get; set; } = DateTime.Now;
    
    [RelayCommand]
    public async Task SendFeedbackEmail()
    {
        if (string.IsNullOrWhiteSpace(FeedbackContent)) return;
        if (string.IsNullOrWhiteSpace(FeedbackHeader)) return;

        // The values are copied before any await, so the request uses what was entered when the
        // command ran, even if the bound fields change during the call.
        var feedbackToSend = FeedbackContent;
        var feedbackHeader = FeedbackHeader;

        // The block is set before the API call, so it is already in place while the request runs;
        // if SendFeedback throws, the block stays and no success message appears.
        IsFeedbackAllowed = false;
        FeedbackUnavailableUntilDate = DateTime.Now.AddMinutes(2);
        
        await ApiService.Feedback.SendFeedback(feedbackHeader, feedbackToSend);
        await ShowSuccessAsync("Feedback sent!");
    }

    [RelayCommand]
    public async Task ResetTextFields()
    {
        // Once both fields are cleared, SendFeedbackEmail returns early until both are filled in
        // again.
        FeedbackContent = string.Empty;
        FeedbackHeader = string.Empty;
        await Task.CompletedTask;
    }
}
