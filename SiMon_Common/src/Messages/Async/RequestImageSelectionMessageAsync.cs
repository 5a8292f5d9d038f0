/*
 * Asks a receiver to choose between the image cached on the machine and the image stored in the
 * package. Either image may be null. The reply is a result that records exactly one outcome:
 * cancelled, add as a separate image, or one image selected. It is not an IMessage.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;

namespace SiMon_Common.Messages.Async;

public class RequestImageSelectionMessageAsync(clsBilder? cachedImage, clsBilder? packageImage) : AsyncRequestMessage<RequestImageSelectionResult>
{
    /// <summary>
    /// This is the image that is currently cached on the machine.
    /// </summary>
    public clsBilder? CachedImage { get; } = cachedImage;
    /// <summary>
    /// This is the image that is stored in the package.
    /// </summary>
    public clsBilder? PackageImage { get; } = packageImage;
}

public class RequestImageSelectionResult
{
    /// <summary>
    /// Every flag starts as false, and each factory method below sets only its own flag.
    /// </summary>
    public bool ImageWasSelected { get; private set; } = false;
    public clsBilder? SelectedImage { get; private set; }
    public bool AddImageSeparately { get; private set; } = false;
    public bool Cancelled { get; private set; } = false;
    /// <summary>
    /// Private, so the three static members below are the only way to build a result.
    /// </summary>
    private RequestImageSelectionResult()
    {
        
    }

    /// <summary>
    /// Only Cancelled is true; SelectedImage stays null.
    /// </summary>
    public static RequestImageSelectionResult Cancel => new RequestImageSelectionResult{Cancelled = true};

    /// <summary>
    /// Only AddImageSeparately is true, and no image is attached.
    /// </summary>
    public static RequestImageSelectionResult AddAsSeparateImage => new RequestImageSelectionResult{AddImageSeparately = true};

    /// <summary>
    /// Sets ImageWasSelected together with SelectedImage, so SelectedImage holds a value exactly
    /// when this factory was used.
    /// </summary>
    public static RequestImageSelectionResult SelectImage(clsBilder selectedImage) => new RequestImageSelectionResult{ImageWasSelected = true, SelectedImage = selectedImage};
}
