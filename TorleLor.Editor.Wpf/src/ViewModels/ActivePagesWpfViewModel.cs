/*
 * Extends the shared active-pages view model with a Dragablz inter-tab client, passing the pages
 * service and messenger to the base and keeping the client for the view to bind to.
 */
using CommunityToolkit.Mvvm.Messaging;

using Dragablz;

using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.ViewModels
{
    public class ActivePagesWpfViewModel : ActivePagesViewModel
    {
        public ActivePagesWpfViewModel(
            IActivePagesService activePagesService,
            IInterTabClient interTabClient,
            IMessenger messenger)
            : base(activePagesService, messenger)
        {
            InterTabClient = interTabClient;
        }

        public IInterTabClient InterTabClient { get; }
    }
}
