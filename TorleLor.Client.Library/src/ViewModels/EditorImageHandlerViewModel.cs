using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SkiaSharp;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;
using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels;

/// <summary>
/// Lists the images stored by the api as thumbnails, so they can be used on editor pages. Each
/// fetched thumbnail is also handed to the image handler, which keeps a local copy where a
/// thumbnail directory is configured.
/// </summary>
public partial class EditorImageHandlerViewModel : SimulationClientBaseViewModel
{
    private readonly IImageHandlerService _ImageHandlerService;

    [ObservableProperty]
    private ObservableCollection<ImageThumbnail> _Thumbnails = [];

    [ObservableProperty]
    private bool _HasThumbnails = false;

    public EditorImageHandlerViewModel(IImageHandlerService imageHandlerService,
        ISimulationApiService apiService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
    {
        _ImageHandlerService = imageHandlerService;
    }

    public override string ViewModelTitle => "Images";

    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);
        await UpdateThumbnails();
    }

    [RelayCommand]
    private async Task UpdateThumbnails()
    {
        var controller = await ShowIndeterminedProgressAsync("Please wait, fetching images..");

        bool shouldContinue = await HandleManualApiUpdateRequest(controller);
        if (!shouldContinue)
            return;

        var result = await ApiService.Images.GetAllImageThumbnails();

        // Cases: T0 success, T1 no content, T2 error. Only a success replaces the shown list.
        if (result.IsT2)
        {
            controller.SetFinished(false, "Failed to fetch images");
            return;
        }

        Thumbnails.Clear();
        if (result.IsT0)
        {
            foreach (var thumbnailDto in result.AsT0.Value.ThumbnailDtos)
            {
                await _ImageHandlerService.TryStoreThumbnailLocally(thumbnailDto);
                Thumbnails.Add(new ImageThumbnail
                {
                    DisplayName = thumbnailDto.DisplayName,
                    ThumbnailBitmap = SKBitmap.Decode(thumbnailDto.Bytes)
                });
            }
        }

        HasThumbnails = Thumbnails.Count > 0;
        controller.SetFinished(true, $"Found {Thumbnails.Count} image(s)");
    }
}
