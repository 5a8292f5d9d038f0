/*
 * Placeholder view model that adds no behaviour to the simulation client base, exposing only a
 * fixed message and title.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels
{
    public class DebugTargetViewModel : SimulationClientBaseViewModel
    {
        #region Public -> Properties

        public string Message { get; } = "This viewmodel can be used as target for navigation purposes";

        #endregion Public -> Properties

        #region Construktor

        /// <summary>
        /// All three services go unchanged to the base constructor; this class keeps no reference
        /// of its own.
        /// </summary>
        public DebugTargetViewModel(ISimulationApiService apiService, 
            ISettingsService settingsService, IClientCommunicationService communicationService)
           : base(apiService, settingsService, communicationService)
        {
        }

        #endregion Construktor

        #region Public -> Overrides
        public override string ViewModelTitle { get { return "Target test"; } }
        /// <summary>
        /// The title is still defined above, but this returns false, so it is flagged as not shown.
        /// </summary>
        public override bool ShowViewModelTitle => false;

        #endregion Public -> Overrides
    }
}
