/*
 * Lets the user pick a consumption plan type and build a plan of that type. The constructor fills
 * the list of selectable types and preselects the first one. The BuildConsumptionPlan command asks
 * an IConsumptionPlanStrategy for a plan, fills weekly plans from AverageWeeklyDemand, and
 * publishes the result through observable properties.
 */
using AutoMapper.Internal;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using OneOf.Types;
using SiMon_Common.Extensions;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Models.ConsumptionPlan;
using TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Results;
using TorleLor.SimulationModels.ConsumptionPlan;
using System.Linq;


namespace TorleLor.Client.Library.ViewModels
{
    public partial class ConsumptionPlanViewModel : SimulationClientBaseViewModel
    {
        protected readonly List<ConsumptionPlanType> _AvailableConsumptionPlans;
        private readonly IServiceProvider _ServiceProvider;


        [ObservableProperty]
        private ConsumptionPlanType _SelectedConsumptionPlan;

        [ObservableProperty]
        private IConsumptionPlan _ConsumptionPlan;

        [ObservableProperty]
        private double _AverageWeeklyDemand = 500;


        [ObservableProperty]
        private bool _PlanHasBeenCreated;

        #region Constructor
        public ConsumptionPlanViewModel(IServiceProvider serviceProvider, ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
        {
            _ServiceProvider = serviceProvider;
            // Every enum value except the first is offered; if the enum has fewer than two values,
            // the list is empty and the indexing below throws.
            _AvailableConsumptionPlans = Enum
                .GetValues<ConsumptionPlanType>()
            .Skip(1)
            .ToList();

            SelectedConsumptionPlan = _AvailableConsumptionPlans[0];
        }

        #endregion

        /// <summary>
        /// Overridable hook for derived view models; the base version does nothing.
        /// </summary>
        protected virtual void AvailableConsumptionPlansUpdated() 
        {
        }

        public override string ViewModelTitle => "Consumption plan";

        #region private implementation
        [RelayCommand]
        private void BuildConsumptionPlan()
        {
            // The strategy is resolved from the container on each command run. A null plan leaves
            // the previous plan and the created flag unchanged.
            IConsumptionPlan? consumptionPlan = _ServiceProvider.GetRequiredService<IConsumptionPlanStrategy>().GetPlan(SelectedConsumptionPlan);
            if (consumptionPlan is null)
                return;
            if (consumptionPlan is IWeeklyConsumptionPlan plan)
            {
                // Only weekly plans are filled with values; with the default demand, a weekly plan
                // receives 500 as its average.
                plan.GenerateValues(AverageWeeklyDemand);
            }
            ConsumptionPlan = consumptionPlan;
            // Set after ConsumptionPlan, so anything reacting to this flag already sees the new
            // plan.
            PlanHasBeenCreated = true;
        }
        #endregion
    }
}
