/*
 * Wraps the base class's configuration parameters in a WPF collection view for the dialog to bind
 * to.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels.Dialogs
{
    public partial class ModelConfigurationWpfViewModel : ModelConfigurationViewModel
    {
        [ObservableProperty] private ICollectionView _ConfigurationProperties;

        public ModelConfigurationWpfViewModel(IEditorItemServiceManager serviceManager, 
            IMessenger messenger) : base(serviceManager, messenger)
        {
            // The view is made once over the inherited parameter collection, so it follows that
            // collection only while the same instance is kept.
            ConfigurationProperties = CollectionViewSource.GetDefaultView(_ConfigurationParameters);
        }

        /// <summary>
        /// Does nothing, so parameter updates from the base class trigger no extra work here.
        /// </summary>
        protected override void OnConfigurationParametersUpdated() { }
    }
}
