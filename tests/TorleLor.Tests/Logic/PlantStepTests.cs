/*
 * Unit tests for the minute-step simulations of the battery, CHP, gas boiler and heat pump, and
 * for the heat pump's COP tables. Each plant object is set up through its properties and advanced
 * one simulated minute per call, and then its outputs, state and start counter are checked.
 * Several tests call the step repeatedly because start counting, startup delay and minimum run and
 * pause times carry state from one minute to the next. Expected values are traced by hand in the
 * comments, so a changed constant in the plant code shows up as a numeric mismatch.
 */
using Logic.VB.Battery;
using Logic.VB.CHP;
using Logic.VB.Gasboiler;
using Logic.VB.HeatPump;
using static Logic.VB.Battery.SimulationBattery;
using Cp = Logic.VB.Physics.PhysicsLogic;
using HpSource = Logic.VB.HeatPump.SimulationHeatPump.HeatPumpSourceTypes;
using HpState = Logic.VB.HeatPump.SimulationHeatPump.HeatPumpStates;

namespace TorleLor.Tests.Logic;

/// <summary>
/// AttemptCharge and AttemptDischarge take hourly power, capacity and the level by ref; the level
/// moves by one minute's worth, and the return value is the part that could not be taken, scaled
/// back to per hour.
/// </summary>
public class BatteryTests
{
    [Fact]
    public void Charge_AddsOneMinuteOfHourlyPower()
    {
        double level = 10;
        // 30 per hour over one minute is 0.5, so level 10 becomes 10.5 with nothing left over; the
        // default type allows 1 per minute at capacity 60, so no cut applies.
        Assert.Equal(0, AttemptCharge(30, 60, ref level), 9);
        Assert.Equal(10.5, level, 9);
        Assert.True(CheckIfChargingPossible(60, level));
        // Charging is refused once the level equals capacity, and discharging is refused at level
        // 0.
        Assert.False(CheckIfChargingPossible(60, 60));
        Assert.False(CheckIfDischargingPossible(0));
    }

    // Limit per minute = capacity * factor / 60; 600 per hour (10 per minute) is above every limit.
    [Theory]
    [InlineData(BatteryType.Lithium_Ion, 1.0)]
    [InlineData(BatteryType.Lead_Acid, 0.5)]
    [InlineData(BatteryType.Nickel_Metal_Hydride, 0.2)]
    public void Charge_IsCutToTheTypeRateLimit(BatteryType type, double limitPerMinute)
    {
        double level = 0;
        // The return value is ignored here; only the cut level matters, e.g. Lithium_Ion gives 60
        // * 1.0 / 60 = 1 per minute.
        AttemptCharge(600, 60, ref level, type);
        Assert.Equal(limitPerMinute, level, 9);
    }

    [Fact]
    public void Discharge_ReportsRateExcessAndEmptyShortfallPerHour()
    {
        // 90/h = 1.5/min against a limit of 1/min: 0.5 over; level 0.2 leaves 0.8 missing: (0.5 + 0.8) * 60.
        double level = 0.2;
        // The negative sign marks a shortfall, and the level stops at 0 instead of going negative.
        Assert.Equal(-78, AttemptDischarge(90, 60, ref level), 9);
        Assert.Equal(0, level, 9);
    }

    [Fact]
    public void Charge_ReportsRateExcessAndFullCapSurplusPerHour()
    {
        // 600/h = 10/min against a limit of 1/min: 9 over, returned per hour as 540.
        double level = 0;
        Assert.Equal(540, AttemptCharge(600, 60, ref level), 9);
        Assert.Equal(1, level, 9);
        // 30/h = 0.5/min, but only 0.2 fits below capacity 60: 0.3 * 60 = 18.
        level = 59.8;
        Assert.Equal(18, AttemptCharge(30, 60, ref level), 9);
        Assert.Equal(60, level, 9);
    }

}

public class CHPTests
{
    /// <summary>
    /// Runs one minute at type 1 so the unit is already running; tests that step it again therefore
    /// see a single start, not one per call.
    /// </summary>
    private static SimulationCHP RunningChp()
    {
        var chp = new SimulationCHP(1) { PelMax = 10, PthMax = 20, PTargetRate = 50, TIn = 60, TInMax = 70, TTarget = 80 };
        chp.CalcMinute();
        return chp;
    }

    [Fact]
    public void CalcMinute_RunsAtTargetRateAndCountsOneStart()
    {
        var chp = RunningChp();
        chp.CalcMinute();
        // PTargetRate 50 % of PelMax 10 and PthMax 20 gives 5 and 10, and the outlet reaches
        // TTarget 80.
        Assert.Equal(5, chp.PelOut, 9);
        Assert.Equal(10, chp.PthOut, 9);
        Assert.Equal(80, chp.TOut, 9);
        // Flow is thermal power / 1.16 / temperature lift: 10 / 1.16 / (80 - 60).
        Assert.Equal(10 / 1.16 / 20, chp.QOut, 9);
        Assert.Equal(SimulationCHP.CHPStates.running, chp.CurrentState);
        // Still 1 after two minutes: the counter grows on entering running, not for each running
        // minute.
        Assert.Equal(1, chp.CounterStarts);
    }

    [Fact]
    public void CalcMinute_InletAtTargetLiftsByFiveKelvin()
    {
        var chp = RunningChp();
        // With the inlet at the target, the outlet is lifted by 5 K to 85 and the flow divisor
        // becomes 5; TInMax is raised so the inlet limit does not trip.
        chp.TIn = 80;
        chp.TInMax = 90;
        chp.CalcMinute();
        Assert.Equal(85, chp.TOut, 9);
        Assert.Equal(10 / 1.16 / 5, chp.QOut, 9);
    }

    [Theory]
    [InlineData(1, 75, 70)]   // inlet hotter than TInMax
    [InlineData(2, 60, 70)]   // type without a calculation
    [InlineData(1, 96, 100)]  // inlet above target: 96 + 5 > 99
    public void CalcMinute_ShutsDownAndZeroesOutputs(int type, double tIn, double tInMax)
    {
        // Starting from a running unit shows that the step zeroes the outputs and returns the
        // state to none, not only that a cold unit stays off.
        var chp = RunningChp();
        chp.TypeCHP = type;
        chp.TIn = tIn;
        chp.TInMax = tInMax;
        chp.CalcMinute();
        Assert.Equal(0, chp.PelOut);
        Assert.Equal(0, chp.PthOut);
        Assert.Equal(0, chp.QOut);
        Assert.Equal(SimulationCHP.CHPStates.none, chp.CurrentState);
    }
}

public class GasBoilerTests
{
    /// <summary>
    /// In these tests the type selects the demand: type 1 from a percentage of PthMax, type 2 from
    /// the inlet flow, type 4 from PTarget.
    /// </summary>
    private static SimulationGasBoiler Boiler(int type, double tin) =>
        new(type) { PthMin = 2, PthMax = 20, Qmin = 0.1, Qmax = 10, TinMax = 80, TTarget = 70, Tin = tin };

    [Fact]
    public void CalcMinute_Type1_HeatsToTargetAtPercentOfMax()
    {
        var b = Boiler(1, 50);
        b.PTargetPercentage = 50;
        b.GasboilerCalcMinute();
        // 50 % of PthMax 20 is 10, carried by the outflow over the 20 K lift from 50 to 70 with cp
        // taken at the inlet temperature.
        Assert.Equal(10, b.OutPower, 9);
        Assert.Equal(70, b.OutToutput, 9);
        Assert.Equal(10, b.OutVolumeflow * Cp.SpezWaermekapazitaet_H2O(50) * 20, 9);
        Assert.Equal(SimulationGasBoiler.GasboilerStates.running, b.CurrentState);
        Assert.Equal(1, b.CounterStarts);
    }

    [Fact]
    public void CalcMinute_Type2_DemandFromFlowIsClampedToPthMax()
    {
        var b = Boiler(2, 40);
        b.Qin = 1;
        b.GasboilerCalcMinute();   // demand 1 * cp * 30 K is about 35
        // The flow-based demand exceeds PthMax, so power is capped at 20 and the outlet only
        // reaches 40 + 20 / cp, below TTarget.
        Assert.Equal(20, b.OutPower, 9);
        Assert.Equal(40 + 20 / Cp.SpezWaermekapazitaet_H2O(40), b.OutToutput, 9);
        Assert.True(b.OutToutput < b.TTarget);
    }

    [Theory]
    [InlineData(1, 85, 50, 0)]    // Tin above TinMax
    [InlineData(1, 70, 50, 0)]    // Tin already at TTarget: no flow
    [InlineData(4, 50, 0, 1)]     // power below PthMin
    [InlineData(4, 75, 0, 20)]    // outlet 75 + 20 / 0.5 / cp above 95
    [InlineData(9, 50, 50, 20)]   // unknown type
    public void CalcMinute_ShutsDownPassingInletThrough(int type, double tin, double pct, double pTarget)
    {
        var b = Boiler(type, tin);
        b.PTargetPercentage = pct;
        b.PTarget = pTarget;
        b.Qin = 0.5;
        b.GasboilerCalcMinute();
        // Every case must give power 0, pass the inlet temperature and the 0.5 flow through
        // unchanged, and count no start.
        Assert.Equal(0, b.OutPower);
        Assert.Equal(tin, b.OutToutput);
        Assert.Equal(0.5, b.OutVolumeflow);
        Assert.Equal(0, b.CounterStarts);
    }
}

public class HeatPumpTests
{
    // Empty COP table: COP = 2.9 + (TSole + 5) / 30 * 2.4, so a 10 °C source gives 4.1.
    private static SimulationHeatPump Pump(int type, int manufacturer = 0, int product = 0) =>
        new(type, HpSource.water, manufacturer, product) { PelecMax = 10, PelecMin = 2, TinSink = 30, TTarget = 35, TinSource = 10 };

    [Fact]
    public void CalcMinute_Type1_SinkAndSourceFollowElectricPowerAndCop()
    {
        var hp = Pump(1);
        hp.PTargetPercentage = 50;
        hp.HeatPumpCalcMinute();
        // 50 % of 10 is 5 kW electric; times COP 4.1 that gives 20.5 kW thermal, carried by the
        // sink flow over the 5 K lift.
        Assert.Equal(5, hp.OutPowerElectric, 9);
        Assert.Equal(20.5, hp.OutPowerThermal, 9);
        Assert.Equal(35, hp.OutToutputSink, 9);
        Assert.Equal(20.5, hp.OutVolumeflowSink * Cp.SpezWaermekapazitaet_H2O(30) * 5, 9);
        // The source supplies thermal minus electric power, 20.5 - 5 = 15.5, and is cooled by 3 K
        // from 10 to 7.
        Assert.Equal(7, hp.OutToutputSource, 9);
        Assert.Equal(15.5, hp.OutVolumeflowSource * Cp.SpezWaermekapazitaet_H2O(10) * 3, 9);
        Assert.Equal(HpState.running, hp.CurrentState);
        Assert.Equal(1, hp.CounterStarts);
    }

    [Fact]
    public void CalcMinute_Type4_MeetsThermalTarget()
    {
        var hp = Pump(4);
        hp.PelecMax = 4;
        hp.TargetThermalPower = 8.2;   // 8.2 / 4.1 = 2 kW = 50 % of 4
        hp.HeatPumpCalcMinute();
        Assert.Equal(2, hp.OutPowerElectric, 9);
        Assert.Equal(8.2, hp.OutPowerThermal, 9);
    }

    [Fact]
    public void CalcMinute_Type2_TakesTheCopAtTheSourceTemperature()
    {
        var hp = Pump(2);
        hp.QinSink = 8.2 / (Cp.SpezWaermekapazitaet_H2O(30) * 5);   // 8.2 kW thermal for 30 -> 35 °C
        hp.HeatPumpCalcMinute();
        Assert.Equal(2, hp.OutPowerElectric, 9);                      // 8.2 / COP 4.1 at a 10 °C source
        Assert.Equal(8.2, hp.OutPowerThermal, 9);
    }

    [Fact]
    public void CalcMinute_StartupDelayHoldsTheStartUpPhase()
    {
        var hp = Pump(1);
        // A 120 s delay keeps the first two calls in startupProcess and the third is running, so
        // the delay counts down 60 s per call.
        hp.StartupDelay = 120;
        hp.PTargetPercentage = 50;
        hp.HeatPumpCalcMinute();
        hp.HeatPumpCalcMinute();
        Assert.Equal(HpState.startupProcess, hp.CurrentState);
        hp.HeatPumpCalcMinute();
        Assert.Equal(HpState.running, hp.CurrentState);
    }

    [Fact]
    public void CalcMinute_ShutsDownWhenSinkOutletWouldExceedMax()
    {
        var hp = Pump(1);
        hp.PTargetPercentage = 50;
        hp.TinSink = 97;   // TTarget is raised to 97 + 3 > 99
        hp.HeatPumpCalcMinute();
        Assert.Equal(0, hp.OutPowerElectric);
        Assert.Equal(97, hp.OutToutputSink);
        Assert.Equal(HpState.none, hp.CurrentState);
        // No start is counted when the step shuts down before running.
        Assert.Equal(0, hp.CounterStarts);
    }

    [Fact]
    public void CalcMinute_MinimumRunThenMinimumPause()
    {
        var hp = Pump(1);
        // Minimum run and pause of 120 s each last two calls; changing PTargetPercentage between
        // calls drives the pump through run, hold, stop, pause and restart.
        hp.RunDurationMin = 120;
        hp.PauseDurationMin = 120;
        hp.PTargetPercentage = 50;
        hp.HeatPumpCalcMinute();
        hp.PTargetPercentage = 0;
        hp.HeatPumpCalcMinute();                  // 60 s run < 120: held at PelecMin
        Assert.Equal(2, hp.OutPowerElectric);
        hp.HeatPumpCalcMinute();                  // minimum run over: stops, pause starts
        Assert.Equal(HpState.none, hp.CurrentState);
        hp.PTargetPercentage = 50;
        hp.HeatPumpCalcMinute();
        hp.HeatPumpCalcMinute();
        Assert.Equal(0, hp.OutPowerElectric);     // two minutes of pause
        hp.HeatPumpCalcMinute();
        Assert.Equal(5, hp.OutPowerElectric);
        // Two starts: the first minute and the restart after the pause.
        Assert.Equal(2, hp.CounterStarts);
    }

    [Fact]
    public void TargetPercentage_WaterkotteRoundsUpToQuarterSteps()
    {
        // For manufacturer 2, product 1 the setter rounds 37 up to the next multiple of 25, so it
        // reads back 50.
        var hp = Pump(1, 2, 1);
        hp.PTargetPercentage = 37;
        Assert.Equal(50, hp.PTargetPercentage);
    }

    [Theory]
    [InlineData(1, 1, 35, 0, 3.63)]   // Ochsner WHS385 entry
    [InlineData(1, 1, 50, -18, 2.052)]
    [InlineData(2, 1, 35, 10, 5.8)]   // Waterkotte product 1 entry
    public void Cop_ComesFromTheProductTable(int manufacturer, int product, double tvl, double tsole, double expected)
    {
        // COP(tvl, tsole) reads the table of the selected manufacturer and product at flow
        // temperature and source temperature.
        Assert.Equal(expected, Pump(1, manufacturer, product).COP(tvl, tsole), 9);
    }

    /// <summary>
    /// Four corners at TVL 30 and 50 and TSole 0 and 10; the offset shifts every value so
    /// fractional entries can be tested.
    /// </summary>
    private static COPTable Grid(double offset)
    {
        var t = new COPTable();
        t.SetValue(30, 0, 3 + offset);
        t.SetValue(50, 0, 2 + offset);
        t.SetValue(30, 10, 4 + offset);
        t.SetValue(50, 10, 3 + offset);
        return t;
    }

    [Theory]
    [InlineData(30, 10, 4)]     // stored point
    [InlineData(40, 5, 3)]      // centre of the cell
    [InlineData(30, 5, 3.5)]    // on a stored TVL line
    [InlineData(20, 5, 1)]      // outside the table
    public void CopTable_LooksUpAndInterpolates(double tvl, double tsole, double expected)
    {
        // (40, 5) averages 3, 2, 4 and 3 to 3; (30, 5) averages 3 and 4 to 3.5; (20, 5) lies below
        // TVL 30 and yields 1.
        Assert.Equal(expected, Grid(0).getCOP(tvl, tsole), 9);
    }

    [Fact]
    public void CopTable_InterpolatesFractionalEntriesUnrounded()
    {
        // Corners 3.4 / 2.4 / 4.4 / 3.4: the cell centre is 3.4, not the rounded 3.
        Assert.Equal(3.4, Grid(0.4).getCOP(40, 5), 9);
    }

}
