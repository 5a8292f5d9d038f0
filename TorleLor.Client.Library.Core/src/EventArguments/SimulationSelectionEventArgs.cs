/*
 * Event data for a selected simulation, optionally with its configuration. The single-argument
 * constructor leaves Configuration null, so handlers must check it.
 */
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.EventArguments
{
    public class SimulationSelectionEventArgs : EventArgs
    {
        public SimulationInfo Simulation { get; }
        public SimulationConfigurationDto Configuration { get; }

        public SimulationSelectionEventArgs(SimulationInfo simulation)
        {
            Simulation = simulation;
        }

        public SimulationSelectionEventArgs(SimulationInfo simulation, SimulationConfigurationDto configuration)
        {
            Simulation = simulation;
            Configuration = configuration;
        }
    }
}
