/*
 * Simulates a gas boiler one minute at a time: the caller sets inlet temperature and flow, targets
 * and limits, then calls GasboilerCalcMinute. The type number given at construction picks how
 * volume flow and heating power are derived, both are clamped to their min and max, and the outlet
 * temperature follows from power, flow and the water heat capacity. The result is either published
 * with state running or replaced by a shutdown, in which the inlet flow and temperature pass
 * through with zero power.
 */
namespace Logic.VB.Gasboiler
{
    public class SimulationGasBoiler
    {
        public enum GasboilerStates
        {
            none = 0,
            running = 1,
            startupProcess = 2,
            errorState = 99
        }




        private double _PthMin;
        private double _PthMax;
        private double _TinMax;
        private double _Qmin;
        private double _Qmax;
        private double _EfficiencyRate;
        private int _StartupDelay;
        private int _MinimumRunDuration;
        private int _MinimumPauseDuration;
        private double _TTarget;
        private double _Tin;
        private double _PTarget;
        private double _PTargetPercentage;
        private double _Qin;


        public double PthMin { get => _PthMin; set => _PthMin = value; }
        public double PthMax { get => _PthMax; set => _PthMax = value; }
        public double TinMax { get => _TinMax; set => _TinMax = value; }
        public double Qmin { get => _Qmin; set => _Qmin = value; }
        public double Qmax { get => _Qmax; set => _Qmax = value; }
        public double EfficiencyRate { get => _EfficiencyRate; set => _EfficiencyRate = value; }
        public int StartupDelay { get => _StartupDelay; set => _StartupDelay = value; }
        public int MinimumRunDuration { get => _MinimumRunDuration; set => _MinimumRunDuration = value; }
        public int MinimumPauseDuration { get => _MinimumPauseDuration; set => _MinimumPauseDuration = value; }
        public double TTarget { get => _TTarget; set => _TTarget = value; }
        public double Tin { get => _Tin; set => _Tin = value; }
        public double PTarget { get => _PTarget; set => _PTarget = value; }
        public double PTargetPercentage { get => _PTargetPercentage; set => _PTargetPercentage = value; }
        public double Qin { get => _Qin; set => _Qin = value; }



        private double _OutToutput;
        private double _OutVolumeflow;
        private double _OutPower;
        public double OutToutput { get => _OutToutput; set => _OutToutput = value; }
        public double OutVolumeflow { get => _OutVolumeflow; set => _OutVolumeflow = value; }
        public double OutPower { get => _OutPower; set => _OutPower = value; }


        /// <summary>
        /// Values other than 1 to 5 leave flow and power at 0, so every minute then ends in
        /// shutdown.
        /// </summary>
        public SimulationGasBoiler(int newType)
        {
            TypeGasboiler = newType;
        }

        private int _TypeGasboiler;

        public int TypeGasboiler { get => _TypeGasboiler; set => _TypeGasboiler = value; }

        private int _CounterStarts;

        public int CounterStarts { get => _CounterStarts; set => _CounterStarts = value; }

        GasboilerStates _CurrentState;
        public GasboilerStates CurrentState
        {
            get => _CurrentState;
            set => _CurrentState = value;
        }






        public void GasboilerCalcMinute()
        {
            double outputVolumeflow = 0;
            double outputTargetPower = 0;

            //If Tin is Too high, shut down, because gasboiler can't decrease the temperature
            if (Tin > TinMax)
            {
                GasboilerShutdown();
                return;
            }

            //Calculate needed values for gasboiler
            CalculateVolumeflowAndTargetPower(ref outputVolumeflow, ref outputTargetPower);


            // A zero here, which the clamps return below their minimums, means the boiler cannot
            // run this minute.
            if (outputVolumeflow <= 0)
            {
                GasboilerShutdown();
                return;
            }
            if (outputTargetPower <= 0)
            {
                GasboilerShutdown();
                return;
            }
            //Second check for overheating!! 
            //if its to hot after calculation, stop gasboiler
            double cp = Logic.VB.Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(Tin);
            // Outlet is inlet plus power divided by flow and heat capacity; flow is positive at
            // this point, so the division is defined.
            double tout = Tin + outputTargetPower / outputVolumeflow / cp;

            if(tout > 95)
            {
                GasboilerShutdown();
                return;
            }








            // Only the change from none counts, so a run over many minutes counts once.
            if (CurrentState == GasboilerStates.none)
            {
                CounterStarts++;
            }
            CurrentState = GasboilerStates.running;

            // Same formula as the overheating check, so the published temperature is at most 95.
            OutToutput = Tin + outputTargetPower / outputVolumeflow / cp;
            OutVolumeflow = outputVolumeflow;
            OutPower = outputTargetPower;


        }

        private void GasboilerShutdown()
        {
            // The water passes through unheated: flow equals Qin and outlet temperature equals
            // Tin.
            OutVolumeflow = Qin;
            OutToutput = Tin;
            OutPower = 0;
            CurrentState = GasboilerStates.none;
        }




        /// <summary>
        /// Types 1 and 5 take ref and assign the flow only when TTarget exceeds Tin; otherwise the
        /// caller's 0 stays and the minute ends in shutdown.
        /// </summary>
        private void CalculateVolumeflowAndTargetPower(ref double myVolumeflow, ref double myTargetPower)
        {
            switch(TypeGasboiler)
            {
                case 1:
                    CalculateVolumeflowAndTargetPowerOption01(ref myVolumeflow, ref myTargetPower);
                    break;
                case 2:
                    CalculateVolumeflowAndTargetPowerOption02(out myVolumeflow, out myTargetPower);
                    break;
                case 3:
                    CalculateVolumeflowAndTargetPowerOption03(out myVolumeflow, out myTargetPower);
                    break;
                case 4:
                    CalculateVolumeflowAndTargetPowerOption04(out myVolumeflow, out myTargetPower);
                    break;
                case 5:
                    CalculateVolumeflowAndTargetPowerOption05(ref myVolumeflow, ref myTargetPower);
                    break;
                default:
                    break;
            }


        }


        /// <summary>
        /// A demand below PthMin returns 0, which stops the boiler; above PthMax it is capped.
        /// Example with PthMin 10 and PthMax 100: 5 gives 0, 50 gives 50, 120 gives 100.
        /// </summary>
        private double ClampTargetPower(double _desiredTargetPower)
        {
            if (_desiredTargetPower < PthMin) { return 0; }

            return _desiredTargetPower > PthMax ? PthMax : _desiredTargetPower;
        }
        

        /// <summary>
        /// Same rule for flow: below Qmin gives 0 and a shutdown, above Qmax is capped at Qmax.
        /// </summary>
        private double ClampVolumeFlow(double _desiredVolumeFlow)
        {
            if (_desiredVolumeFlow < Qmin) { return 0; }


            return _desiredVolumeFlow > Qmax ? Qmax : _desiredVolumeFlow;
        }

        /// <summary>
        /// Power is a percentage of PthMax, and flow is the amount that power can lift from Tin to
        /// TTarget.
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption01(ref double myVolumeflow, ref double myTargetPower)
        {
            //cal CP H2O
            double cp = Logic.VB.Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(Tin);

            // Example: PTargetPercentage 60 and PthMax 100 give 60 before clamping.
            myTargetPower = PTargetPercentage * PthMax / 100;

            myTargetPower = ClampTargetPower(myTargetPower);


            //calc volume flow
            double _TdifferenceForVolumeFlow = TTarget - Tin;
            if (_TdifferenceForVolumeFlow > 0)
            {
                myVolumeflow = ClampVolumeFlow(myTargetPower / _TdifferenceForVolumeFlow / cp);
            }
        }

        /// <summary>
        /// Flow follows the inlet flow, and power is what heating that flow from Tin to TTarget
        /// needs.
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption02(out double myVolumeflow, out double myTargetPower)
        {
            myVolumeflow = ClampVolumeFlow(Qin);

            //cal CP H2O
            double cp = Logic.VB.Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(Tin);

            // If Tin is above TTarget the power is negative and clamps to 0 whenever PthMin is
            // zero or more, ending the minute in shutdown.
            double _Tdifference = TTarget - Tin;
            //Temperatur should not decrease 
            myTargetPower = ClampTargetPower(myVolumeflow * cp * _Tdifference);

        }

        /// <summary>
        /// Flow from Qin and power as a percentage of PthMax; the outlet temperature then follows
        /// from both.
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption03(out double myVolumeflow, out double myTargetPower)
        {
            myVolumeflow = ClampVolumeFlow(Qin);

            myTargetPower = ClampTargetPower(PTargetPercentage * PthMax / 100);
        }

        /// <summary>
        /// Flow from Qin and a fixed power demand PTarget.
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption04(out double myVolumeflow, out double myTargetPower)
        {
            myVolumeflow = ClampVolumeFlow(Qin);

            myTargetPower = ClampTargetPower(PTarget);
        }

        /// <summary>
        /// Like type 1, but the power demand is PTarget instead of a percentage.
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption05(ref double myVolumeflow, ref double myTargetPower)
        {
            //cal CP H2O
            double cp = Logic.VB.Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(Tin);

            myTargetPower = ClampTargetPower(PTarget);


            //calc volume flow
            double _TdifferenceForVolumeFlow = TTarget - Tin;
            if (_TdifferenceForVolumeFlow > 0)
            {
                myVolumeflow = ClampVolumeFlow(myTargetPower / _TdifferenceForVolumeFlow / cp);
            }
        }







    }
}
