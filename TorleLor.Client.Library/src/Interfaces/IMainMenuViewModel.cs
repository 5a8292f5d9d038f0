/*
 * Marks the view model that provides the main (top) menu of the application.
 */
namespace TorleLor.Client.Library.Interfaces
{
    public interface IMainMenuViewModel
    {
    }
}
