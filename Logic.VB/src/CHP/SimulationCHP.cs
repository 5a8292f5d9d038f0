/*
 * Simulates one combined heat and power unit a minute at a time. The caller sets the inlet
 * temperature, target temperature, power rate and limits, then calls CalcMinute. CalcMinute checks
 * the inlet, computes outputs through the type dispatch and CHPLogic, and either stores them with
 * the state running or shuts the unit down to zero power and flow. CalcMinute only ever sets the
 * state to none or running.
 */
namespace Logic.VB.CHP
{
    public class SimulationCHP
    {
        public enum CHPStates
        {
            none = 0,
            running = 1,
            startupProcess = 2,
            errorState = 99
        }
        public enum CHPTypes
        {
            CalculateWithTInAndTTargetAndPowerPercentage = 1,
            type2 = 2,
            type3 = 3
        }

        private double _PthMax;
        private double _PthMin;
        private double _PelMin;
        private double _PelMax;
        public double PthMax { get => _PthMax; set => _PthMax = value; }
        public double PthMin { get => _PthMin; set => _PthMin = value; }
        public double PelMin { get => _PelMin; set => _PelMin = value; }
        public double PelMax { get => _PelMax; set => _PelMax = value; }

        private int _DurationStartUp;
        private int _DurationMinimumRun;
        private int _DurationMinimumPause;
        public int DurationStartUp { get => _DurationStartUp; set => _DurationStartUp = value; }
        public int DurationMinimumRun { get => _DurationMinimumRun; set => _DurationMinimumRun = value; }
        public int DurationMinimumPause { get => _DurationMinimumPause; set => _DurationMinimumPause = value; }
        
        private double _TTarget;
        private double _TTargetMax; 
        private double _TIn; 
        private double _TInMax;
        private double _QIn;
        private double _PTargetRate; 
        public double TTarget { get => _TTarget; set => _TTarget = value; }
        public double TTargetMax { get => _TTargetMax; set => _TTargetMax = value; }
        public double TIn { get => _TIn; set => _TIn = value; }
        public double TInMax { get => _TInMax; set => _TInMax = value; }
        public double QIn { get => _QIn; set => _QIn = value; }
        public double PTargetRate { get => _PTargetRate; set => _PTargetRate = value; }

        
        private double _TOut;
        private double _QOut;
        private double _PthOut;
        private double _PelOut;
        public double TOut { get => _TOut; set => _TOut = value; }
        public double QOut { get => _QOut; set => _QOut = value; }
        public double PthOut { get => _PthOut; set => _PthOut = value; }
        public double PelOut { get => _PelOut; set => _PelOut = value; }

        /// <summary>
        /// chpType is kept as an int and matched against the CHPTypes values in CalculateForCHP; it
        /// is not checked here.
        /// </summary>
        public SimulationCHP(int chpType)
        {
            
            TTargetMax = 99;
            TypeCHP = chpType;
            
           
        }


        //Logic
        private int _TypeCHP;
        public int TypeCHP { get => _TypeCHP; set => _TypeCHP = value; }
        

        /// <summary>
        /// Counts transitions into running and is never reset in this class.
        /// </summary>
        private int _CounterStarts;

        public int CounterStarts { get => _CounterStarts; set => _CounterStarts = value; }

        CHPStates _CurrentState;
        public CHPStates CurrentState
        {
            get => _CurrentState;
            set => _CurrentState = value;
        }
        /// <summary>
        /// TOut keeps its last value while power and flow drop to 0; the state none makes the next
        /// successful minute count as a new start.
        /// </summary>
        private void CHPShutdown()
        {
            //Return some safe values to stop the CHP from working
            PthOut = 0;
            PelOut = 0;
            QOut = 0;
            CurrentState = CHPStates.none;
        }

        public void CalcMinute()
        {
            double pElOut = 0;
            double pThOut = 0;
            double tOut = 0;
            double qOut = 0;

            if (TInMax < TIn)
            {
                //Too hot to get rid of heat
                CHPShutdown();
                return;
            }
            
            CalculateForCHP(ref pElOut, ref pThOut, ref tOut, ref qOut);

            // A zero or negative electric output stops the unit, whether it comes from a zero
            // PTargetRate or PelMax or from the limit branches of the type-1 calculation.
            if (pElOut <= 0)
            {
                CHPShutdown();
                return;
            }

            // Type 1 already caps its outlet at 99, so this is a second limit on the computed
            // outlet.
            if(tOut > 999)
            {
                CHPShutdown();
                return;
            }
            //if this is a starting process
            if (CurrentState == CHPStates.none)
            {
                // Only the change from none counts, so consecutive running minutes count as one
                // start.
                CounterStarts++;
            }
            CurrentState = CHPStates.running;


            PthOut = pThOut;
            PelOut = pElOut;
            TOut = tOut;
            QOut = qOut;
        }
        
        /// <summary>
        /// Only the type-1 case writes the outputs; for other values the ref arguments keep the
        /// zeros set in CalcMinute.
        /// </summary>
        private void CalculateForCHP(ref double pElOut, ref double pThOut, ref double tOut, ref double qOut)
        {
            switch(TypeCHP)
            {
                case (int)CHPTypes.CalculateWithTInAndTTargetAndPowerPercentage:
                    CalculateElectricAndThermalPowerAndVolumeOut(out pElOut, out pThOut, out tOut, out qOut);
                    break;
                case (int)CHPTypes.type2:
                    break;
                case (int)CHPTypes.type3:
                    break;
                default:
                    break;
            }
        }

        private void CalculateElectricAndThermalPowerAndVolumeOut(out double pElOut, out double pThOut, out double tOut, out double qOut)
        {
            double valueDeviation = 1; //1 = no deviation

            double tIn = TIn;
            if (tIn > TInMax)
            {
                pElOut = 0;
                pThOut = 0;
                tOut = tIn;
                qOut = 0;
                return;
            }
            // Below target the outlet reaches TTarget, otherwise it is 5 degrees above the inlet.
            // Example: TIn 60 and TTarget 70 give 70; TIn 75 gives 80.
            if (tIn < TTarget)
                tOut = TTarget;
            else
            {
                tOut = tIn + 5;
            }
            // An outlet above 99 returns the same zero result as an overheated inlet, with tOut
            // echoing tIn.
            if (tOut > 99)
            {
                pElOut = 0;
                pThOut = 0;
                tOut = tIn;
                qOut = 0;
                return;
            }



            //Calculate Output
            double percentagePTarget = PTargetRate;
            double pElMax = PelMax;
            double pThMax = PthMax;

            // Example: PelMax 50, PthMax 100 and PTargetRate 80 give 40 electric and 80 thermal;
            // with TIn 60 and TOut 70 the flow is 80 / 1.16 / 10, about 6.9.
            pElOut = CHPLogic.CalculateElectricPower(pElMax, percentagePTarget, valueDeviation);
            pThOut = CHPLogic.CalculateThermalPower(pThMax, percentagePTarget, valueDeviation);
            qOut = CHPLogic.CalculateVolumeOutput(tIn, tOut, pThOut);


        }

    }


}
