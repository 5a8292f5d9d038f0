/*
 * Maps a DateTime to a value, and a weekly demand to an array.
 */
namespace TorleLor.SimulationModels.ConsumptionPlan;

public interface IDayOfWeekBaseLine
{
	double GetValue(DateTime dateTime);

	double[] ApplyToWeeklyDemand(double weeklyDemand);
}
