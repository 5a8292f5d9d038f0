using SiMon_Common.Models;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Shared.Resources.TestData;

/// <summary>
/// Resembles a set of simulation states grouped by simulation and group for test purposes.
/// </summary>
public static class AllSimulationStatusConfigurations
{
    /// <summary>
    /// Simulation ID for first simulation status
    /// </summary>
    public static Guid SimulationId1 { get; } = Guid.Parse("10000000-0001-0001-0000-000000000001");

    /// <summary>
    /// Simulation ID for second simulation status
    /// </summary>
    public static Guid SimulationId2 { get; } = Guid.Parse("10000000-0001-0001-0000-000000000002");

    /// <summary>
    /// Simulation ID for third simulation status
    /// </summary>
    public static Guid SimulationId3 { get; } = Guid.Parse("10000000-0001-0001-0000-000000000003");

    /// <summary>
    /// Group ID for the whole set of simulation states
    /// </summary>
    public static Guid GroupId1 { get; } = Guid.Parse("20000000-0001-0001-0000-000000000001");

    /// <summary>
    /// Group ID for the whole set of simulation states
    /// </summary>
    public static Guid GroupId2 { get; } = Guid.Parse("20000000-0001-0001-0000-000000000002");

    /// <summary>
    /// Group ID for the whole set of simulation states
    /// </summary>
    public static Guid GroupId3 { get; } = Guid.Parse("20000000-0001-0001-0000-000000000003");

    /// <summary>
    /// Time frame start for simulation time frame
    /// </summary>
    public static DateTime TimeFrameStart { get; } = new DateTime(2025, 1, 1);

    /// <summary>
    /// Time frame end for simulation time frame
    /// </summary>
    public static DateTime TimeFrameEnd { get; } = TimeFrameStart.AddMonths(1);

    /// <summary>
    /// Time frame that is used for states
    /// </summary>
    public static TimeFrame TimeFrame { get; } = new TimeFrame(TimeFrameStart, TimeFrameEnd);

    /// <summary>
    /// Start time for state
    /// </summary>
    public static DateTime StartTime { get; } = DateTime.Now.AddMinutes(-1);

    /// <summary>
    /// Run time for state
    /// </summary>
    public static TimeSpan RunTime { get; } = TimeSpan.FromMinutes(1);

    /// <summary>
    /// Unseeded, so status values differ on each call and tests must not depend on specific
    /// statuses.
    /// </summary>
    private static readonly Random _Random = new Random();

    public static AllSimulationStatusDto Groups()
    {
        var list = new List<SimulationStatusDto>();

        // Three groups of five give fifteen statuses, each simulation in its own group.
        var group1 = CreateGroup(SimulationId1, GroupId1, 5);
        var group2 = CreateGroup(SimulationId2, GroupId2, 5);
        var group3 = CreateGroup(SimulationId3, GroupId3, 5);

        list.AddRange(group1);
        list.AddRange(group2);
        list.AddRange(group3);

        return new AllSimulationStatusDto(list);
    }

    private static List<SimulationStatusDto> CreateGroup(Guid simulationId, Guid groupId, int items)
    {
        List<SimulationStatusDto> list = [];

        for (int i = 0; i < items; i++)
        {
            // The upper bound is exclusive, so values 0 to 3 are drawn; any value beyond the named
            // cases falls to the default arm below.
            var status = (SimulationStatus)_Random.Next(0, 4);
            var item = CreateGroupItem(simulationId, groupId, status);

            list.Add(item);
        }

        return list;
    }

    private static SimulationStatusDto CreateGroupItem(Guid simulationId, Guid groupId, SimulationStatus status)
    {
        var currentTimeFrame = TimeFrame;
        // Midpoint of the time frame: January has 31 days, so half is 15.5 days, which is 16
        // January at 12:00.
        var halfTimeFrame = TimeFrameStart.AddSeconds((currentTimeFrame.To - currentTimeFrame.From).TotalSeconds / 2d);
        var lastTimeframeTime = status switch {
            SimulationStatus.NotStarted => currentTimeFrame.From,
            SimulationStatus.Started => halfTimeFrame,
            SimulationStatus.Finished => currentTimeFrame.To,
            _ => halfTimeFrame,
        };

        // The collect date follows the status: frame start for not started, midpoint for started
        // or other, frame end for finished.
        var collectDate = lastTimeframeTime;
        var fileName = Path.GetRandomFileName();
        var item = new SimulationStatusDto(Guid.NewGuid(),
            simulationId,
            groupId,
            "Debug item",
            fileName,
            (int)status,
            currentTimeFrame,
            StartTime,
            RunTime,
            collectDate);

        return item;
    }
}
