/*
 * Static formulas for a combined heat and power unit: output as a percentage of a maximum times a
 * deviation factor, per-minute energy sums, and a flow from thermal power and temperature spread.
 */
namespace Logic.VB.CHP
{
    public class CHPLogic
    {

        public static double CalculateElectricPower(double pElMax, double percentagePTarget, double valueDeviation)
        {
            double output;

            // Example: pElMax 50, percentagePTarget 80 and valueDeviation 1 give 50 * 80 / 100 * 1
            // = 40.
            output = pElMax * percentagePTarget / 100 * valueDeviation;

            return output;
        }

        public static double CalculateElectricEnergy(double pEl, double pElSum)
        {

            // One call per simulated minute adds a sixtieth of the power, so 30 added to a sum of
            // 0 gives 0.5.
            pElSum += pEl / 60;
            return pElSum;
        }


        public static double CalculateThermalPower(double pThMax, double percentagePTarget, double valueDeviation)
        {
            double output;
            output = pThMax * percentagePTarget / 100 * valueDeviation;

            return output;
        }

        public static double CalculateThermalEnergy(double pTh, double pThSum)
        {
            pThSum += pTh / 60;
            return pThSum;
        }



        public static double CalculateVolumeOutput(double tIn, double tOut, double pTh)
        {
            double output=0;
            double tDiff = (tOut - tIn);
            // A zero spread returns 0 instead of dividing by zero.
            if (tDiff != 0)
                output = pTh / 1.16 / tDiff;
            return output;
        }



    }
}
