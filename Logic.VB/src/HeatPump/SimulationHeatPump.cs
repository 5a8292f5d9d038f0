using System;
using System.Linq;

namespace Logic.VB.HeatPump
{
    public class SimulationHeatPump
    {
        // backing fields used by the auto-properties
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _PelecMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _PelecMax;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _QSourceMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _QSourceMax;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _QSinkMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _QSinkMax;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _StartupDelay;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _RunDurationMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _PauseDurationMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TTarget;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TTargetMax;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TinSink;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TinSource;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _DeltaTSinkMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _DeltaTSourceMin;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _DeltaTSinkTarget;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _DeltaTSourceTarget;
        private double _PTargetPercentage; // custom setter below
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TargetThermalPower;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _QinSink;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _QinSource;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _OutToutputSink;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _OutToutputSource;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _OutVolumeflowSink;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _OutVolumeflowSource;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _OutPowerThermal;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _OutPowerElectric;

        private int _ManufacturerID;  // custom setter below
        private int _ProductID;       // custom setter below

        #region "Properties"

        public double PelecMin { get { return _PelecMin; } set { _PelecMin = value; } }
        public double PelecMax { get { return _PelecMax; } set { _PelecMax = value; } }
        public double QSourceMin { get { return _QSourceMin; } set { _QSourceMin = value; } }
        public double QSourceMax { get { return _QSourceMax; } set { _QSourceMax = value; } }
        public double QSinkMin { get { return _QSinkMin; } set { _QSinkMin = value; } }
        public double QSinkMax { get { return _QSinkMax; } set { _QSinkMax = value; } }
        public int StartupDelay { get { return _StartupDelay; } set { _StartupDelay = value; } }
        public int RunDurationMin { get { return _RunDurationMin; } set { _RunDurationMin = value; } }
        public int PauseDurationMin { get { return _PauseDurationMin; } set { _PauseDurationMin = value; } }
        public double TTarget { get { return _TTarget; } set { _TTarget = value; } }
        public double TTargetMax { get { return _TTargetMax; } set { _TTargetMax = value; } }
        public double TinSink { get { return _TinSink; } set { _TinSink = value; } }
        public double TinSource { get { return _TinSource; } set { _TinSource = value; } }
        public double DeltaTSinkMin { get { return _DeltaTSinkMin; } set { _DeltaTSinkMin = value; } }
        public double DeltaTSourceMin { get { return _DeltaTSourceMin; } set { _DeltaTSourceMin = value; } }

        public double DeltaTSinkTarget { get { return _DeltaTSinkTarget; } set { _DeltaTSinkTarget = value; } }
        public double DeltaTSourceTarget { get { return _DeltaTSourceTarget; } set { _DeltaTSourceTarget = value; } }
        public double PTargetPercentage
        {
            get
            {
                return _PTargetPercentage;
            }
            set
            {
                // The stored value is the product-specific mapping of the requested percentage, so
                // reading it back may differ from what was assigned. The mapping depends on
                // ManufacturerID and ProductID at the moment of assignment, so set those first.
                _PTargetPercentage = GetTargetPercentageByManufacturerAndProductID(value);
            }
        }
        public double TargetThermalPower { get { return _TargetThermalPower; } set { _TargetThermalPower = value; } }
        public double QinSink { get { return _QinSink; } set { _QinSink = value; } }
        public double QinSource { get { return _QinSource; } set { _QinSource = value; } }
        public double OutToutputSink { get { return _OutToutputSink; } set { _OutToutputSink = value; } }
        public double OutToutputSource { get { return _OutToutputSource; } set { _OutToutputSource = value; } }
        public double OutVolumeflowSink { get { return _OutVolumeflowSink; } set { _OutVolumeflowSink = value; } }
        public double OutVolumeflowSource { get { return _OutVolumeflowSource; } set { _OutVolumeflowSource = value; } }
        public double OutPowerThermal { get { return _OutPowerThermal; } set { _OutPowerThermal = value; } }
        public double OutPowerElectric { get { return _OutPowerElectric; } set { _OutPowerElectric = value; } }
        public int ManufacturerID
        {
            get
            {
                return _ManufacturerID;
            }
            set
            {
                _ManufacturerID = value;
                // Changing the manufacturer reloads the COP table for the current ProductID. The
                // table is not cleared first, so entries from an earlier product stay unless they
                // are overwritten.
                setCOPTableByManufacturerAndProductVariant();
            }
        }
        public int ProductID
        {
            get
            {
                return _ProductID;
            }
            set
            {
                _ProductID = value;
                // Both ID setters trigger a table load. Setting ManufacturerID and then ProductID
                // loads twice, and only the second load matches the final pair.
                setCOPTableByManufacturerAndProductVariant();
            }
        }



        /// <summary>
        /// Tabelle der COP-Werte abhängig von der TVL und Tsole.
        /// </summary>
        private void setCOPTable_Ochsner_ByProductID()
        {
            switch (ProductID)
            {
                case (1):
                    setCOPTable_Ochsner_WHS385();
                    break;
                default:
                    setCOPTable_Ochsner_Default();
                    break;
            }
        }



        private void setCOPTable_Ochsner_Default()
        {
            setCOPTableDefault();
        }
        private void setCOPTable_Ochsner_WHS385()
        {
            myCOPTable.SetValue(30, -18, 3.128);
            myCOPTable.SetValue(35, -18, 2.805);
            myCOPTable.SetValue(40, -18, 2.483);
            myCOPTable.SetValue(45, -18, 2.267);
            myCOPTable.SetValue(50, -18, 2.052);
            myCOPTable.SetValue(55, -18, 1.907);
            myCOPTable.SetValue(60, -18, 1.762);

            myCOPTable.SetValue(30, -10, 3.41);
            myCOPTable.SetValue(45, -10, 2.54);
            myCOPTable.SetValue(60, -10, 2.03);
            myCOPTable.SetValue(65, -10, 1.92);
            myCOPTable.SetValue(70, -10, 1.8);

            myCOPTable.SetValue(35, 0, 3.63);
            myCOPTable.SetValue(45, 0, 3.08);
            myCOPTable.SetValue(60, 0, 2.42);
            myCOPTable.SetValue(80, 0, 1.89);

            myCOPTable.SetValue(40, 10, 4.03);
            myCOPTable.SetValue(45, 10, 3.67);
            myCOPTable.SetValue(60, 10, 2.8);
            myCOPTable.SetValue(80, 10, 2.09);

            myCOPTable.SetValue(60, 22, 3.4);
            myCOPTable.SetValue(65, 22, 3.13);
            myCOPTable.SetValue(70, 22, 2.86);
            myCOPTable.SetValue(80, 22, 2.42);
        }
        private double GetTargetPercentage_Ochsner_ByProductID(double TargetPercentage)
        {
            switch (ProductID)
            {
                case (1):
                    return TargetPercentage;
                default:
                    return TargetPercentage;
            }
        }

        /// <summary>
        /// Tabelle der COP-Werte abhängig von der TVL und Tsole.
        /// </summary>
        private void setCOPTable_Waterkotte_ByProductID()
        {
            switch (ProductID)
            {
                case (1):
                    setCOPTable_Waterkotte_xxx();
                    break;
                default:
                    setCOPTable_Waterkotte_Default();
                    break;
            }
        }
        private void setCOPTable_Waterkotte_Default()
        {
            setCOPTableDefault();
        }
        private void setCOPTable_Waterkotte_xxx()
        {
            myCOPTable.SetValue(35, 10, 5.8);
            myCOPTable.SetValue(35, 0, 4.5);
        }
        private double GetTargetPercentage_Waterkotte_ByProductID(double TargetPercentage)
        {
            switch (ProductID)
            {
                case (1):
                    // Rounds the requested percentage up to the next quarter step: 37 gives 50.
                    return Math.Ceiling(TargetPercentage / 25) * 25;
                default:
                    return TargetPercentage;
            }
        }

        private void setCOPTableDefault()
        {
        }


        private void setCOPTableByManufacturerAndProductVariant()
        {
            switch (ManufacturerID)
            {
                case 1:
                    setCOPTable_Ochsner_ByProductID();
                    break;
                case 2:
                    setCOPTable_Waterkotte_ByProductID();
                    break;
                default:
                    setCOPTableDefault();
                    break;
            }
        }





        private double GetTargetPercentageByManufacturerAndProductID(double TargetPercentage)
        {
            switch (ManufacturerID)
            {
                case 1:
                    return GetTargetPercentage_Ochsner_ByProductID(TargetPercentage);

                case 2:
                    return GetTargetPercentage_Waterkotte_ByProductID(TargetPercentage);
            }
            return TargetPercentage;
        }


        #endregion


        #region "Konstruktor"

        public SimulationHeatPump(int newTypeHeatPump, HeatPumpSourceTypes newTypeSource, int newManufacturer = 0, int newProducvariant = 0)
        {
            QSourceMax = double.MaxValue;
            QSinkMin = 0;
            QSinkMax = double.MaxValue;
            TTargetMax = 99;
            DeltaTSinkMin = 3;
            DeltaTSourceMin = 3;

            DeltaTSinkTarget = 5;
            DeltaTSourceTarget = 3;

            // The table must exist before the ID setters run, because they write into it.
            myCOPTable = new COPTable();

            TypeHeatPump = newTypeHeatPump;
            TypeSource = newTypeSource;

            // Zero means "not given" here. The setters, and with them the table loading, are
            // skipped, so the COP table stays as freshly constructed.
            if (newManufacturer != 0)
                ManufacturerID = newManufacturer;

            // ProductID is applied after ManufacturerID, so the product switch sees the
            // manufacturer already set.
            if (newProducvariant != 0)
                ProductID = newProducvariant;
        }

        #endregion


        #region "Functions"


        /// <summary>
        /// Class holding COP values (f(tVl,tSole))
        /// </summary>
        private COPTable myCOPTable;


        #endregion


        #region "Subs"


        #endregion

        #region "Properties"
        /// <summary>
        /// Type of heat pump, because of calculation options
        /// </summary>
        private int _TypeHeatPump;
        /// <summary>
        /// Type of heat pump, because of calculation options
        /// </summary>
        public int TypeHeatPump { get { return _TypeHeatPump; } set { _TypeHeatPump = value; } }



        /// <summary>
        /// Type of the source for the heat pump, because deltaT should be calculated or set to 0
        /// </summary>
        private HeatPumpSourceTypes _TypeSource;
        /// <summary>
        /// Type of the source for the heat pump, because deltaT should be calculated or set to 0
        /// </summary>
        public HeatPumpSourceTypes TypeSource { get { return _TypeSource; } set { _TypeSource = value; } }



        /// <summary>
        /// Counter to count number of starts.
        /// </summary>
        private int _CounterStarts;
        /// <summary>
        /// Counter to count number of starts.
        /// </summary>
        public int CounterStarts { get { return _CounterStarts; } set { _CounterStarts = value; } }


        /// <summary>
        /// Current state of the heat pump
        /// </summary>
        private HeatPumpStates _CurrentState;
        /// <summary>
        /// Current state of the heat pump
        /// </summary>
        public HeatPumpStates CurrentState { get { return _CurrentState; } set { _CurrentState = value; } }

        /// <summary>
        /// Counter to count running seconds
        /// </summary>
        private int _CurrentSessionRunningSeconds;
        /// <summary>
        /// Counter to count running seconds
        /// </summary>
        public int CurrentSessionRunningSeconds { get { return _CurrentSessionRunningSeconds; } set { _CurrentSessionRunningSeconds = value; } }
        /// <summary>
        /// Counter to count pause seconds
        /// </summary>
        private int _CurrentSessionPauseRemainingSeconds;
        /// <summary>
        /// Counter to count pause seconds
        /// </summary>
        public int CurrentSessionPauseRemainingSeconds { get { return _CurrentSessionPauseRemainingSeconds; } set { _CurrentSessionPauseRemainingSeconds = value; } }
        /// <summary>
        /// Counter to count startup seconds
        /// </summary>
        private int _CurrentSessionStartUpRemainingSeconds;
        /// <summary>
        /// Counter to count startup seconds
        /// </summary>
        public int CurrentSessionStartUpRemainingSeconds { get { return _CurrentSessionStartUpRemainingSeconds; } set { _CurrentSessionStartUpRemainingSeconds = value; } }
        #endregion



        public enum HeatPumpSourceTypes
        {
            water = 1,
            air = 2,
            glycol30 = 3,
        }

        public enum HeatPumpStates
        {
            none = 0,
            running = 1,
            startupProcess = 2,
            errorState = 99
        }





        /// <summary>
        /// Shutdown HeatPump and set out values to 0
        /// </summary>
        private void HeatPumpSetOuts2Zero()
        {
            OutPowerThermal = 0;
            OutPowerElectric = 0;
            OutVolumeflowSink = QinSink;
            OutVolumeflowSource = QinSource;
            OutToutputSource = TinSource;
            OutToutputSink = TinSink;        // => no heat for sink
        }

        /// <summary>
        /// Shutdown HeatPump, because of anything like conditions, internal, etc:
        /// 1. shutdown the heatpump
        /// 2. count the pause downwards.
        /// </summary>
        private void HeatPumpShutdown()
        {
            // Outputs are zeroed on every shutdown call, whatever the state, so a paused minute
            // always reports no power and passes inlet values through.
            HeatPumpSetOuts2Zero();
            if (CurrentState == HeatPumpStates.none)
            {
                // HP already in pause state
                // -> if the pause downwards counter is not zero, countdown it.
                if (CurrentSessionPauseRemainingSeconds > 0)
                    CurrentSessionPauseRemainingSeconds = CurrentSessionPauseRemainingSeconds - 60;
            }
            else
            {
                // HP was in another state, so we need to set the pause duration and switch heatpump state to "none"
                CurrentSessionPauseRemainingSeconds = PauseDurationMin;
                CurrentState = HeatPumpStates.none;
            }
        }


        /// <summary>
        /// Heat pump calculation step for one minute.
        /// Conditions needed for heatpump to run:
        /// 1. Volumeflow sink > 0
        /// 2. Power electric > 0
        /// 3. Temperature sink output < Temperature max. Else shutdown heatpump
        /// 2. No Pause session needed
        /// </summary>
        public void HeatPumpCalcMinute()
        {
            // The outputs are computed before the run conditions are checked, because each
            // condition tests a value this call produces.
            this.CalculateVolumeflowAndTargetPower();
            if (this.OutVolumeflowSink <= 0)
                this.HeatPumpShutdown();
            else if (this.OutPowerElectric <= 0)
                this.HeatPumpShutdown();
            else if (this.OutToutputSink > this.TTargetMax)
                this.HeatPumpShutdown();
            else if (CurrentSessionPauseRemainingSeconds > 0)
                this.HeatPumpShutdown();
            else
            {
                // A start from none counts one start and enters the start-up phase. That minute
                // already counts down the start-up delay below; with no delay the state becomes
                // running in the same call.
                if (CurrentState == HeatPumpStates.none)
                {
                    // increment start counter
                    CounterStarts += 1;
                    // reset running session counter
                    CurrentSessionRunningSeconds = 0;
                    // set remaining start-up delay
                    CurrentSessionStartUpRemainingSeconds = StartupDelay;
                    // set new state to startup process
                    CurrentState = HeatPumpStates.startupProcess;
                }
                if (CurrentState == HeatPumpStates.startupProcess)
                {
                    // Wenn wir uns im Anlaufprozess befinden
                    // und der aktuell verbleibende Anlaufprozesszeitraum > 0 Sekunden ist
                    // dann ziehen wir 60 Sekunden davon ab
                    if (CurrentSessionStartUpRemainingSeconds > 0)
                    {
                        CurrentSessionStartUpRemainingSeconds = CurrentSessionStartUpRemainingSeconds - 60;
                        // While start-up time remains, the minute ends here and the state stays
                        // startupProcess. For example, StartupDelay 120 holds the start-up phase
                        // for two minutes, 120 -> 60 -> 0, before running.
                        return;
                    }
                }
                CurrentState = HeatPumpStates.running;
                // Running seconds stop growing once they reach RunDurationMin. The counter only
                // serves the minimum-run check in the option calculations.
                if (CurrentSessionRunningSeconds < RunDurationMin)
                    CurrentSessionRunningSeconds = CurrentSessionRunningSeconds + 60;
            }
        }

        private void CalculateVolumeflowAndTargetPower()
        {
            // Unknown types leave the outputs from the previous minute untouched.
            switch (TypeHeatPump)
            {
                case 1:
                    CalculateVolumeflowAndTargetPowerOption01();
                    break;
                case 2:
                    CalculateVolumeflowAndTargetPowerOption02();
                    break;
                case 3:
                    CalculateVolumeflowAndTargetPowerOption03();
                    break;
                case 4:
                    CalculateVolumeflowAndTargetPowerOption04();
                    break;
            }
        }

        /// <summary>
        /// Calculation of the air heat-pump:
        /// sink:   ΔT is 'given'          ->      Volume flow and output temperature have to be calculated
        /// 
        /// Option 1 is based on PelecMax and TTarget
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption01()
        {
            double myCOP;
            double myCspez;
            double deltaT;


            // TTarget is overwritten in place. The clamp persists, so a later raise of TTargetMax
            // does not restore the caller's original value.
            if (TTarget > TTargetMax) TTarget = TTargetMax;
            // This second clamp wins over TTargetMax. If TinSink + DeltaTSinkMin exceeds
            // TTargetMax, TTarget ends above the maximum and the run check later shuts down on
            // outlet temperature.
            if (TTarget < TinSink + DeltaTSinkMin) TTarget = TinSink + DeltaTSinkMin;

            deltaT = TTarget - TinSink;
            // After the clamp deltaT is at least DeltaTSinkMin, so this branch is reached only
            // when that minimum is zero or negative.
            if (deltaT <= 0)
            {
                HeatPumpSetOuts2Zero();
                return;
            }

            OutPowerElectric = ClampTargetPowerElec(PelecMax * this.PTargetPercentage / 100);

            if (CurrentState == HeatPumpStates.running && CurrentSessionRunningSeconds < this.RunDurationMin)
            {
                // During the minimum run time a zero demand is raised to PelecMin, so a running
                // pump is not stopped before RunDurationMin. Outside that window a zero demand
                // leads to shutdown in HeatPumpCalcMinute.
                if (OutPowerElectric == 0) OutPowerElectric = PelecMin;
            }

            myCOP = COP(TTarget, TinSource);         //wie heißt die Heizlast für 60 °CVL
            // If the table yields a COP of 0, thermal power and the sink flow become 0, and the
            // outlet temperature below divides 0 by 0 and yields NaN.
            this.OutPowerThermal = OutPowerElectric * myCOP;
            myCspez = Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(TinSink);
            OutVolumeflowSink = OutPowerThermal / myCspez / deltaT;           //wie groß müssen die VS  sein

            // This reproduces TTarget whenever the flow is non-zero, since the flow was derived
            // from the same deltaT.
            OutToutputSink = TinSink + OutPowerThermal / OutVolumeflowSink / myCspez;

            this.CalculateSinkBasedOnSourceOutput(myCOP);
        }


        /// <summary>
        /// Calculation of the air heat-pump (Option 2):
        ///         Source: supply with a 'given' volume flow and temperature in dependency of the loop time of the collector field (irradiation, ice heat,...)
        /// AND     Sink: Return temperature is 'given', but a max temperature   ->      Heating flow and return temperature have to be calculated
        /// 
        /// Option 2 is based on PelecMax or PelecMin (depends on HP running mode) and TTargetMax|TinSink
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption02()
        {
            // In this option the sink flow is an input, so the thermal demand follows from flow
            // times heat capacity times the target temperature lift.
            OutVolumeflowSink = QinSink;
            double myCspez = Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(TinSink);
            double myOutputThermalPower;
            double myCOP;
            double deltaT;

            if (TTarget > TTargetMax) TTarget = TTargetMax;
            if (TTarget < TinSink + DeltaTSinkMin) TTarget = TinSink + DeltaTSinkMin;

            deltaT = TTarget - TinSink;
            myOutputThermalPower = OutVolumeflowSink * myCspez * deltaT;

            // COP of heat pump -> OutPowerElectric (electric power of heatpump) is calculated and clamped
            myCOP = COP(TTarget, TinSource);
            if (myCOP == 0)
            {
                HeatPumpSetOuts2Zero();
                return;
            }

            // Electric power is the thermal demand divided by COP, clamped. For example, 10 kW
            // thermal at COP 4 gives 2.5, which is then limited to the PelecMin–PelecMax range.
            OutPowerElectric = ClampTargetPowerElec(myOutputThermalPower / myCOP);

            if (CurrentState == HeatPumpStates.running && CurrentSessionRunningSeconds < this.RunDurationMin)
            {
                if (OutPowerElectric == 0) OutPowerElectric = PelecMin;
            }

            // Thermal power is recomputed from the clamped electric power, so the outlet
            // temperature below can fall short of or exceed TTarget when the clamp was active.
            this.OutPowerThermal = OutPowerElectric * myCOP;
            OutToutputSink = TinSink + OutPowerThermal / OutVolumeflowSink / myCspez;

            this.CalculateSinkBasedOnSourceOutput(myCOP);
        }


        /// <summary>
        /// Calculation of the air heat-pump:
        /// sink:   COP°C is 'given'; PelecMax is 'given'          ->      Volume flow and output temperature have to be calculated
        /// 
        /// Option 3 is based on maximum input electrical power and calculation from COP
        /// </summary>
        private static void CalculateVolumeflowAndTargetPowerOption03()
        {
        }




        /// <summary>
        /// Calculation of the air heat-pump (Option 4):
        /// sink:   T°C is 'given'; PelecMax is 'given'          ->      Volume flow and output temperature have to be calculated
        /// 
        /// Option 4 is based on maximum input electrical power, interpolation of COPs and calculation from COP
        /// </summary>
        private void CalculateVolumeflowAndTargetPowerOption04()
        {
            double myCOP;
            double myCspez;
            double deltaT;
            double newTargetCalcPercentage;

            if (TTarget > TTargetMax) TTarget = TTargetMax;
            if (TTarget < TinSink + DeltaTSinkMin) TTarget = TinSink + DeltaTSinkMin;

            deltaT = TTarget - TinSink;
            // The PelecMax check guards the percentage division below. The non-short-circuit `|`
            // evaluates both sides, which is harmless here.
            if (deltaT <= 0 | this.PelecMax == 0)
            {
                HeatPumpSetOuts2Zero();
                return;
            }

            myCOP = COP(TTarget, TinSource);         //wie heißt die Heizlast für 60 °CVL
            // The thermal target is converted into a percentage of PelecMax. For example, 8 kW at
            // COP 4 with PelecMax 4 gives 8 / 4 / 4 * 100 = 50 %. A COP of 0 makes this infinite,
            // and the clamp then gives PelecMax.
            newTargetCalcPercentage = this.TargetThermalPower / myCOP / this.PelecMax * 100;
            // Assigning through the property applies the product mapping, so the rounded value,
            // not the raw one, drives the electric power.
            this.PTargetPercentage = newTargetCalcPercentage;
            OutPowerElectric = ClampTargetPowerElec(PelecMax * this.PTargetPercentage / 100);
            if (CurrentState == HeatPumpStates.running && CurrentSessionRunningSeconds < this.RunDurationMin)
            {
                if (OutPowerElectric == 0) OutPowerElectric = PelecMin;
            }

            this.OutPowerThermal = OutPowerElectric * myCOP;
            myCspez = Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(TinSink);
            OutVolumeflowSink = OutPowerThermal / myCspez / deltaT;           //wie groß müssen die VS  sein

            OutToutputSink = TinSink + OutPowerThermal / OutVolumeflowSink / myCspez;

            this.CalculateSinkBasedOnSourceOutput(myCOP);
        }


        /// <summary>
        /// Clamp power electric: 0, min, max
        /// 0       if   PowerElec = 0
        /// Pelec   if   PowerElec = between 0 and Pelec
        /// Max     if   PowerElec >= Max
        /// </summary>
        /// <param name="_desiredTargetPowerElec"></param>
        /// <returns></returns>
        private double ClampTargetPowerElec(double _desiredTargetPowerElec)
        {
            // Any positive demand is lifted to at least PelecMin, so the pump never runs between 0
            // and PelecMin.
            if (_desiredTargetPowerElec <= 0)
                return 0;
            else if (_desiredTargetPowerElec < PelecMin)
                return PelecMin;
            else if (_desiredTargetPowerElec > PelecMax)
                return PelecMax;

            return _desiredTargetPowerElec;
        }


        /// <summary>
        /// Clamp volume flow source: 0, min, max
        /// 0       if   volume flow source = 0
        /// Qmin   if   volume flow source = between 0 and Qmin
        /// Qmax     if   volume flow source >= Qmax
        /// </summary>
        /// <param name="_desiredVolumeFlowSource"></param>
        /// <returns></returns>
        private double ClampVolumeFlowSource(double _desiredVolumeFlowSource)
        {
            // Any positive flow is lifted to at least QSourceMin. QSourceMax defaults to
            // double.MaxValue, so the upper limit is off unless set.
            if (_desiredVolumeFlowSource <= 0)
                return 0;
            else if (_desiredVolumeFlowSource < QSourceMin)
                return QSourceMin;
            else if (_desiredVolumeFlowSource > QSourceMax)
                return QSourceMax;

            return _desiredVolumeFlowSource;
        }


        public double COP(double tvl, double tsole)
        {
            return myCOPTable.getCOP(tvl, tsole);
        }

        private void CalculateSinkBasedOnSourceOutput(double myCOP)
        {
            if (myCOP == 0) return;

            double myCspez;
            double deltaTsole;
            // The source supplies the thermal output minus the electric input. For example, 10 kW
            // at COP 4 gives 10 / 4 * 3 = 7.5 kW.
            double heatPowerSole = OutPowerThermal / myCOP * (myCOP - 1);

            // Air sources carry no fluid flow, and the source outlet temperature is left as it
            // was.
            if (TypeSource == HeatPumpSourceTypes.air)
                OutVolumeflowSource = 0;
            else
            {
                if (TypeSource == HeatPumpSourceTypes.water)
                    myCspez = Physics.PhysicsLogic.SpezWaermekapazitaet_H2O(TinSource);
                else if (TypeSource == HeatPumpSourceTypes.glycol30)
                    myCspez = 3.7;     // Kapazität 30% Antifrogen
                else
                    myCspez = 0;

                // With a heat capacity of 0 for unknown source types, this division yields
                // infinity or NaN.
                var desiredVolFlowSource = heatPowerSole / myCspez / DeltaTSourceTarget;
                deltaTsole = DeltaTSourceTarget;

                // check min and max volume flow
                var desiredClampedVolFLow = ClampVolumeFlowSource(desiredVolFlowSource);
                if (desiredClampedVolFLow != desiredVolFlowSource)
                {
                    desiredVolFlowSource = desiredClampedVolFLow;
                    // When the flow is clamped, the source temperature drop is recomputed so that
                    // the heat balance still holds. For example, 7.5 kW over 3.7 and a clamped
                    // flow of 1 gives a drop of about 2.03 K.
                    deltaTsole = heatPowerSole / myCspez / desiredVolFlowSource;
                }

                OutToutputSource = TinSource - deltaTsole;
                OutVolumeflowSource = desiredVolFlowSource;
            }
        }
    }
}
