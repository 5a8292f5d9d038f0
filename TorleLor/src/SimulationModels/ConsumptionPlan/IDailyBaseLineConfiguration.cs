/*
 * Maps a DateTime to a double, with the same shape as IDailyBaseLine.
 */
namespace TorleLor.SimulationModels.ConsumptionPlan;

public interface IDailyBaseLineConfiguration
{
	double GetValue(DateTime dateTime);
}
