/*
 * Exposes the API status for display in the status bar.
 */
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Interfaces
{
    public interface IStatusBarViewModel
    {
        public ApiStatus ApiStatus { get; }
    }
}
