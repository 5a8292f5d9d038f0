/*
 * Tests the layered storage tank, the heat exchanger formulas, the heat capacity of water and the
 * CSV date/value reader. SimulationSSP is checked by pushing a volume in at one height and reading
 * the outlet temperature and the temperature of each layer. The exchanger tests compare outlets
 * with the closed-form effectiveness for parallel and counter flow. The CSV tests switch the
 * current culture to invariant so that number and date parsing does not depend on the machine's
 * settings.
 */
using System.Globalization;
using Logic.VB.DataReader;
using Logic.VB.LayeredStorage;
using Logic.VB.Physics;

namespace TorleLor.Tests.Logic;

public class LayeredStorageTests
{
    // 90 L gives 90 / 10 + 1 = 10 layers of 9 L; layer 1 is the bottom, layer 10 the top.
    [Theory]
    [InlineData(100, 0, 18)]
    [InlineData(0, 100, -18)]   // reversed flow swaps inlet and outlet
    public void DoStorage_HotWaterAtTopDisplacesTwoLayers(double inPct, double outPct, double volume)
    {
        // DoStorage returns the outlet temperature; 18 L is two full 9 L layers pushed in at the
        // top, so 20 °C water leaves from the bottom.
        var tank = new SimulationSSP(90, 20);
        Assert.Equal(20, tank.DoStorage(60, inPct, outPct, volume));
        Assert.Equal(60, tank.get_TbyLayer(10));
        Assert.Equal(60, tank.get_TbyLayer(9));
        Assert.Equal(20, tank.get_TbyLayer(8));
        // The indexer takes a height in percent: 100 reads the top layer and 0 the bottom layer.
        Assert.Equal(60, tank[100]);
        Assert.Equal(20, tank[0]);
    }

    [Fact]
    public void DoStorage_PartLayerBlendsIntoInletLayer()
    {
        var tank = new SimulationSSP(90, 20);
        Assert.Equal(20, tank.DoStorage(60, 100, 0, 4.5));
        // Half a layer mixes into the top layer by volume: (60 * 4.5 + 20 * 9) / 13.5 ≈ 33.3.
        Assert.Equal((60 * 4.5 + 20 * 9) / 13.5, tank.get_TbyLayer(10), 9);
        Assert.Equal(20, tank.get_TbyLayer(9));
        // ResetStorage sets every layer back to the given temperature.
        tank.ResetStorage(30);
        Assert.Equal(30, tank.get_TbyLayer(10));
    }

    [Fact]
    public void DoStorage_MoreThanTankFloodsIt_NoTankPassesThrough()
    {
        var tank = new SimulationSSP(90, 20);
        // 100 L exceeds the 90 L tank, so every layer is replaced and the outlet sees the inflow
        // temperature; a 0 L tank returns the inflow unchanged.
        Assert.Equal(60, tank.DoStorage(60, 100, 0, 100));
        Assert.Equal(60, tank.get_TbyLayer(1));
        Assert.Equal(45, new SimulationSSP(0, 20).DoStorage(45, 100, 0, 5));
    }

    [Fact]
    public void DoStorage_ColdInflowBecomesTheBottomLayer()
    {
        // One 9 L layer of 10 °C water into a 60 °C tank of 10 layers stays in the tank as its coldest layer.
        var tank = new SimulationSSP(90, 60);
        // With the inlet at 0 % and the outlet at 100 %, the outlet gives 60 and the new cold
        // water becomes layer 1.
        Assert.Equal(60, tank.DoStorage(10, 0, 100, 9));
        Assert.Equal(10, tank.get_TbyLayer(1));
        Assert.Equal(60, tank.get_TbyLayer(2));
    }

}

public class HeatExchangerTests
{
    // C = m * c: warm side 2 * 0.5 = 1, cold side 1 * 2 = 2, so R = Cw / Ck = 0.5; k * A = 1 gives NTU = 1.
    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    [InlineData(true, true)]
    public void Exchanger_MatchesEffectivenessAndEnergyBalance(bool counterFlow, bool byVolume)
    {
        double wOut = 0, kOut = 0;
        // The ten-argument overloads get each mass as a product, 4 * 0.5 = 2 and 0.5 * 2 = 1, so
        // all four cases have the same capacity rates and the same expected outlets.
        if (byVolume && counterFlow)
            PhysicsLogic.WaermetauscherGegenstrom(80, 20, 4, 0.5, 0.5, 2, 0.5, 2, 1, 1, ref wOut, ref kOut);
        else if (byVolume)
            PhysicsLogic.WaermetauscherGleichstrom(80, 20, 4, 0.5, 0.5, 2, 0.5, 2, 1, 1, ref wOut, ref kOut);
        else if (counterFlow)
            PhysicsLogic.WaermetauscherGegenstrom(80, 20, 2, 1, 0.5, 2, 1, 1, ref wOut, ref kOut);
        else
            PhysicsLogic.WaermetauscherGleichstrom(80, 20, 2, 1, 0.5, 2, 1, 1, ref wOut, ref kOut);

        // Counter flow uses (1 - e^(-NTU(1-R))) / (1 - R e^(-NTU(1-R))) and parallel flow (1 -
        // e^(-NTU(1+R))) / (1 + R), with NTU 1 and R 0.5; the warm side has the smaller capacity
        // rate, so it takes ε times the 60 K difference.
        double effectiveness = counterFlow
            ? (1 - Math.Exp(-0.5)) / (1 - 0.5 * Math.Exp(-0.5))
            : (1 - Math.Exp(-1.5)) / 1.5;
        Assert.Equal(80 - effectiveness * 60, wOut, 9);
        // Energy balance: the heat lost by the warm side (C = 1) equals the heat gained by the
        // cold side (C = 2).
        Assert.Equal(1 * (80 - wOut), 2 * (kOut - 20), 9);
        Assert.InRange(kOut, 20, wOut);
    }

    [Fact]
    public void Exchanger_NoCapacityLeavesOutletsUntouched()
    {
        double wOut = -1, kOut = -1;
        // With zero warm-side flow the ref outlets keep their -1 inputs.
        PhysicsLogic.WaermetauscherGegenstrom(80, 20, 0, 1, 1, 1, 1, 1, ref wOut, ref kOut);
        Assert.Equal(-1, wOut);
        Assert.Equal(-1, kOut);
    }

    [Fact]
    public void WaterHeatCapacity_IsAbout4point18KjPerKgKInWhAndClamped()
    {
        // Dividing kJ by 3.6 gives Wh, so about 4.18 kJ per kg·K falls in this range.
        Assert.InRange(PhysicsLogic.SpezWaermekapazitaet_H2O(20), 4.17 / 3.6, 4.19 / 3.6);
        // Inputs outside 0 to 100 °C give the value at the nearer end.
        Assert.Equal(PhysicsLogic.SpezWaermekapazitaet_H2O(0), PhysicsLogic.SpezWaermekapazitaet_H2O(-10));
        Assert.Equal(PhysicsLogic.SpezWaermekapazitaet_H2O(100), PhysicsLogic.SpezWaermekapazitaet_H2O(150));
    }
}

public class CsvDataReaderTests
{
    /// <summary>
    /// Sets CurrentCulture to invariant for the call and restores it in finally, so a failing parse
    /// cannot leave the culture changed for later tests.
    /// </summary>
    private static T Invariant<T>(Func<T> f)
    {
        var old = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try { return f(); } finally { CultureInfo.CurrentCulture = old; }
    }

    [Fact]
    public void Generate_ParsesLinesAndSkipsCommentsBlanksAndIncompleteLines()
    {
        var d = Invariant(() => CSVDataReaderLogic.GenerateDateValueDictionary(new[]
        {
            "# time;value", "", "2024-01-01 00:00;1.5", " 2024-01-01 00:01 ; 2 ;x", "no separator", "2024-01-01 00:02; ",
        }));
        // Kept are the plain line and the padded line whose trimmed fields parse, with its extra
        // third field ignored; the comment, blank, no-separator and empty-value lines are dropped.
        Assert.Equal(2, d.Count);
        Assert.Equal(1.5, d[new DateTime(2024, 1, 1, 0, 0, 0)]);
        Assert.Equal(2, d[new DateTime(2024, 1, 1, 0, 1, 0)]);
    }

    [Theory]
    [InlineData("2024-01-01 00:00;1", typeof(ArgumentException))]   // repeated timestamp
    [InlineData("yesterday;1", typeof(FormatException))]
    public void Generate_ThrowsOnBadLines(string line, Type expected)
    {
        // The first line is valid, so a repeated timestamp fails on the dictionary add with
        // ArgumentException, while an unparsable date fails with FormatException.
        Assert.Throws(expected, () => Invariant(() => CSVDataReaderLogic.GenerateDateValueDictionary(new[] { "2024-01-01 00:00;1", line })));
    }
}
