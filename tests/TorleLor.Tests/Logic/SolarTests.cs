using Logic.Shared.PhotovoltaicModule;
using Logic.VB.PhotovoltaicModule;

namespace TorleLor.Tests.Logic;

public class SunCalculationsTests
{
    private static readonly double Lon = PhotovoltaicLogic.GetLongituteBasedOnLocation("");   // 11.07 E
    private static readonly double Lat = PhotovoltaicLogic.GetLatitudeBasedOnLocation("");    // 48.86 N
    private static readonly ISunCalculations Sun = new SunCalculations();

    [Fact]
    public void DayTimes_AreOrderedAndNoonFollowsLongitude()
    {
        var day = new DateTime(2024, 6, 21);
        var rise = Sun.Sunrise(day, Lon, Lat, TimeZoneInfo.Utc);
        var noon = Sun.Noon(day, Lon, Lat, TimeZoneInfo.Utc);
        var set = Sun.Sunset(day, Lon, Lat, TimeZoneInfo.Utc);
        Assert.True(rise < noon && noon < set);
        Assert.Equal(day, noon.Date);
        // 12:00 UTC minus 4 min per degree east; the equation of time is within 4 min in June.
        Assert.InRange((noon - day.AddHours(12).AddMinutes(-4 * Lon)).TotalMinutes, -4, 4);
        Assert.InRange((noon - rise - (set - noon)).TotalMinutes, -1, 1);
        Assert.InRange(Sun.SunDirection(noon, Lon, Lat, TimeZoneInfo.Utc), 179, 181);
    }

    // Noon height = 90 - latitude + declination (+/-23.44 at the solstices); day length from
    // cos H = (sin(-0.833) - sin(lat) sin(decl)) / (cos(lat) cos(decl)).
    [Fact]
    public void NoonHeightAndDayLength_SummerAgainstWinter()
    {
        foreach (var (day, decl) in new[] { (new DateTime(2024, 6, 21), 23.44), (new DateTime(2024, 12, 21), -23.44) })
        {
            var noon = Sun.Noon(day, Lon, Lat, TimeZoneInfo.Utc);
            Assert.InRange(Sun.SunHeight(noon, Lon, Lat, TimeZoneInfo.Utc), 90 - Lat + decl - 0.3, 90 - Lat + decl + 0.3);
            double r = Math.PI / 180;
            double h = Math.Acos((Math.Sin(-0.833 * r) - Math.Sin(Lat * r) * Math.Sin(decl * r)) / (Math.Cos(Lat * r) * Math.Cos(decl * r))) / r;
            var length = Sun.Sunset(day, Lon, Lat, TimeZoneInfo.Utc) - Sun.Sunrise(day, Lon, Lat, TimeZoneInfo.Utc);
            Assert.InRange(length.TotalMinutes, 8 * h - 3, 8 * h + 3);
        }
    }

}

public class PhotovoltaicLogicTests
{
    // Day 06:00..18:00 at PowerMax 100: linear rise to 70 over the first 15 %, saturation to
    // 70 + 30 (1 - e^-3) at noon, quadratic fall to 85.3 at 85 %, then linear to 0.
    [Theory]
    [InlineData(5, 0, 0)]
    [InlineData(7, 48, 70)]
    [InlineData(12, 0, 98.50639)]
    [InlineData(16, 12, 85.3)]
    [InlineData(17, 24, 70.0 / 3)]
    public void CurrentSolarPower_FollowsDayCurve(int hour, int minute, double expected)
    {
        var d = new DateTime(2024, 6, 21);
        Assert.Equal(expected, PhotovoltaicLogic.CalculateCurrentSolarPower(d.AddHours(hour).AddMinutes(minute), d.AddHours(6), d.AddHours(18), 100), 4);
    }

    [Fact]
    public void Power_YearlyYieldLosesHeatAndEfficiency()
    {
        // 876 * 10 / 8760 h = 1; 35 °C loses 10 K * 0.4 % = 4 %; then 50 % efficiency.
        Assert.Equal(0.48, PhotovoltaicLogic.GetPowerBasedOnParameters(876, 10, 0, 35, 50), 9);
    }

    [Theory]
    [InlineData(1, 1.0)]           // 720 h month
    [InlineData(2, 30.0)]          // 24 h day
    [InlineData(5, 2592000.0)]     // * 3600
    [InlineData(9, 0.0)]           // unknown code
    public void Power_TimespanCodesScaleTotal(int code, double expected)
    {
        // Total 72 * 10 = 720; 25 °C and efficiency 0 change nothing.
        Assert.Equal(expected, PhotovoltaicLogic.GetPowerBasedOnParameters(72, 10, code, 25, 0), 9);
    }

    [Theory]
    [InlineData(5, 170, 87)]     // flat panel: direction ignored
    [InlineData(35, 5, 100)]     // 30-40° facing south
    [InlineData(55, 145, 52)]    // falls between the 56 and 48 of its neighbours
    [InlineData(85, 175, 20)]    // near vertical facing north
    [InlineData(-1, 0, 100)]     // invalid angle: default
    [InlineData(95, 0, 100)]     // above 90°: default
    public void Efficiency_LooksUpInclinationAndDirection(double inclination, double direction, double expected)
    {
        Assert.Equal(expected, PhotovoltaicLogic.GetCurrentEfficiency(inclination, direction));
    }

}
