/*
 * Static formulas for a heat pump: a coefficient of performance from the source inlet temperature,
 * electric power as a percentage of a maximum, thermal power as electric power times COP,
 * per-minute energy sums, and the flows on sink and source side.
 */
namespace Logic.VB.HeatPump
{
    public class HeatPumpLogic
    {
        public HeatPumpLogic()
        {

        }

        /// <summary>
        /// The result rises linearly with source temperature from 2.9 at -5 to 5.3 at 25, and
        /// warmer sources count as 25. Example: 10 gives 2.9 + 15 / 30 * 2.4 = 4.1. The floor of 1
        /// applies only below -28.75.
        /// </summary>
        public static double CalculateCOP(double temperatureInputSink, double temperatureInputSource)
        {
            
            double output = 3.00;
            //Februar 2023
            double normValue = temperatureInputSource;
            if(normValue > 25)
                normValue = 25;
            output = 2.9 + ((normValue - -5) / (25 - -5) * 2.4);

            if (output < 1)
                output = 1;


            return output;
        }
        
        public static double CalculateElectricPower(double electricPowerMaximum, double percentageOfPower, double valueDeviation)
        {
            double output;

            output = electricPowerMaximum * percentageOfPower / 100 * valueDeviation;

            return output;
        }

        public static double CalculateElectricEnergy(double electricPower, double electricPowerSum)
        {
            electricPowerSum += (electricPower / 60); //minütlicher Messwert umgewandelt in Stundenwert (0,5kWh/60 Minuten)
            return electricPowerSum;
        }

        //50kW * 3 * 1  = 150 kW  - thermal power
        //thermisch = 50 * 3 * 1  - that are 100kW of heat AND electrical power is also involved here (50kW additional by electricity) making 150kW of heat out of it
        public static double CalculateThermalPower(double electricPower, double coefficientOfPerformance, double valueDeviation)
        {
            double output;
            output = electricPower * coefficientOfPerformance * valueDeviation;
            return output;
        }

        public static double CalculateThermalEnergy(double thermalPower, double thermalPowerSum)
        {
            thermalPowerSum += (thermalPower / 60.0); //minütlicher Messwert umgewandelt in Stundenwert (0,5kWh/60 Minuten)
            
            return thermalPowerSum;
        }

        public static double xSimHP_CalculateVolumeSink(double temperatureOutputSink, double temperatureInputSink, double thermalPower)
        {
            double output = 0;

            //erzeug-Spreizung = (tna - tar)
            double tdiff = (temperatureOutputSink - temperatureInputSink);

            // Flow is thermal power divided by 1.16 and by the outlet-minus-inlet spread; a zero
            // spread returns 0.
            if(tdiff != 0)
                output = thermalPower / 1.16 / tdiff; 


            return output;        
        }

        /// <summary>
        /// Uses inlet minus outlet, so a cooled source gives a positive flow, and only thermal
        /// minus electric power. Example: 150 thermal, 50 electric and a 5 degree drop give 100 /
        /// 1.16 / 5, about 17.2.
        /// </summary>
        public static double CalculateVolumeSource(double temperatureOutputSource, double temperatureInputSource, double thermalPower, double electricPower)
        {
            double output = 0;

            //erzeug-Spreizung = (tna - tar)
            double tdiff = (temperatureInputSource - temperatureOutputSource);

            if (tdiff != 0)
                output = (thermalPower - electricPower) / 1.16 / tdiff;

            return output;
        }

    
    }
}
