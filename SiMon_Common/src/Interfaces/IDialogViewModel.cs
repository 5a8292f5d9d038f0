namespace SiMon_Common.Interfaces;

/// <summary>
/// An interface definition for dialog view models.
/// </summary>
public interface IDialogViewModel
{
    /// <summary>
    /// Fired when the dialog was cancelled.
    /// </summary>
    event EventHandler InputCancelled;
}

/// <summary>
/// A generic interface definition for dialog view models.
/// </summary>
public interface IDialogViewModel<TResult> : IDialogViewModel
{
    /// <summary>
    /// Fired when the dialog was accepted with a result.
    /// </summary>
    event EventHandler<TResult> InputAccepted;
}
