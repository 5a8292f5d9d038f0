/*
 * Maps a point in time to a single double value.
 */
namespace TorleLor.SimulationModels.ConsumptionPlan;

public interface IDailyBaseLine
{
	double GetValue(DateTime dateTime);
}
