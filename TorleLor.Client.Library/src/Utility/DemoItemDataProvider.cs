/*
 * Supplies five fixed demo simulation entries, each a name paired with a longer description, for
 * code that needs sample data when creating simulations.
 */
namespace TorleLor.Client.Library.Utility;

public static class DemoItemDataProvider
{
    /// <summary>
    /// Returns a static list of demo simulation items.
    /// </summary>
    public static IEnumerable<DemoCreateSimulationData> SimulationDefinitions()
    {
        // Entries are produced lazily through yield return. Each enumeration therefore builds new
        // record instances in the same order, and a caller that enumerates twice gets equal but
        // distinct objects. A caller that stops early never creates the later entries.
        yield return new DemoCreateSimulationData(
            "Renewable Energy Integration",
            "This simulation focuses on integrating renewable energy sources (such as solar, wind, and hydropower) into a grid system. It allows users to model how various renewable energy resources interact with conventional power plants, how energy is stored, and how the grid responds to fluctuations in energy production due to weather or demand."
        );

        yield return new DemoCreateSimulationData(
            "Smart Grid Optimization",
            "This simulation is designed to model a smart grid system that uses advanced communication and automation technology to optimize the distribution of electricity. It simulates demand-response strategies, grid resilience under high loads, and the integration of decentralized energy sources like home solar panels and small wind turbines."
        );

        yield return new DemoCreateSimulationData(
            "Energy Storage System",
            "This simulation focuses on the optimization of energy storage technologies, such as batteries and pumped hydro storage, in balancing supply and demand in a power system. Users can experiment with different storage capacities, charge/discharge strategies, and storage technologies."
        );

        yield return new DemoCreateSimulationData(
            "Energy Efficiency and Consumption",
            "This simulation focuses on modeling energy consumption across various sectors (residential, commercial, industrial) and evaluates the potential savings from energy efficiency improvements. The system simulates the impact of different energy-efficient technologies and practices on overall consumption."
        );

        yield return new DemoCreateSimulationData(
            "Decarbonization Pathways",
            "This simulation helps users explore different pathways to decarbonizing an energy system by reducing greenhouse gas emissions. It allows users to simulate the transition from fossil fuels to renewable energy sources, considering technological, economic, and policy constraints."
        );
    }
}

/// <summary>
/// A positional record, so two instances with the same name and description compare equal, and both
/// properties can only be set at construction.
/// </summary>
public record DemoCreateSimulationData(
    string Name,
    string Description);
