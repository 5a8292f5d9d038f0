using System;

namespace Logic.VB.Physics
{
    public class PhysicsLogic
    {
        /* Berechnung der spezifischen Wärmekapazität von Wasser
           Gleichung vom Polynom 5. Ordnung
           "Quelle": https://webbook.nist.gov/cgi/fluid.cgi?Action=Load&ID=C7732185&Type=IsoBar&Digits=5&PLow=1&PHigh=1&PInc=1&T2Low=303.15&T2High=371.15&T2Inc=1&RefState=DEF&TUnit=K&PUnit=bar&DUnit=mol%2Fl&HUnit=kJ%2Fmol&WUnit=m%2Fs&VisUnit=uPa*s&STUnit=N%2Fm (Stand Nov 2023)
        */

        /// <summary>
        /// Spezifische Wärmekapazität ermitteln (in Joule pro Kilogramm und Kelvin) für verschiedene Flüssigkeiten
        /// </summary>
        /// <param name="T">Temperatur der Flüssigkeit (°C)</param>
        /// <param name="molMasse">molare Masse (g/mol)</param>
        /// <param name="a">Koeffizient a</param>
        /// <param name="b">Koeffizient b</param>
        /// <param name="c">Koeffizient c</param>
        /// <param name="d">Koeffizient d</param>
        /// <param name="e">Koeffizient e</param>
        /// <param name="f">Koeffizient f</param>
        /// <returns>spezifischen Wärmekapazität (in Joule pro Kilogramm und Kelvin)</returns>
        public static double SpezifischenWaermekapazitaetFluessigkeiten(double T, double molMasse, double a, double b, double c, double d, double e, double f)
        {
            // A NaN temperature or a molar mass of 0 or less returns 0 rather than NaN or
            // infinity.
            if (double.IsNaN(T))
                return 0;

            // The polynomial runs in T / 10000, so the coefficients must belong to that scaled
            // variable and not to T directly.
            double val = T / 10000;

            if (molMasse <= 0)
                return 0;

            // The polynomial value per mole is divided by the molar mass and then by 3.6. For
            // water at 0 °C this gives 75.9603472 / 18.02 / 3.6 ≈ 1.171.
            double result = (a + b * val + c * Math.Pow(val, 2) + d * Math.Pow(val, 3) + e * Math.Pow(val, 4) + f * Math.Pow(val, 5)) / molMasse / 3600 * 1000;
            return result;
        }



        /// <summary>
        /// Spezifische Wärmekapazität von Wasser ermitteln (in Joule pro Kilogramm und Kelvin)
        /// </summary>
        /// <param name="T">Temperatur des Wassers (°C)</param>
        /// <returns>spezifischen Wärmekapazität von Wasser (in Joule pro Kilogramm und Kelvin)</returns>
        public static double SpezWaermekapazitaet_H2O(double T)
        {
            // The temperature is clamped to 0..100 °C, so the polynomial is only evaluated over
            // that range.
            if (T < 0) T = 0;
            if (T > 100) T = 100;

            if (T <= 100)
                // Formel vom Polynom 5. Ordnung
                return SpezifischenWaermekapazitaetFluessigkeiten(T, 18.02, 75.9603472, -617.7655695, 207017.1855, -33652543.04, 2799178160, -88869196090);
            else
                // Formel für Wasser im idealen Gaszustand
                return SpezifischenWaermekapazitaetFluessigkeiten(T, 1, 1.87, 0, 0, 0, 0, 0);
        }


        /// <summary>
        /// Spezifische Wärmekapazität von Salzsäure 30% ermitteln (in Joule pro Kilogramm und Kelvin)
        /// </summary>
        /// <param name="T">Temperatur der Salzsäure (°C)</param>
        /// <returns>spezifischen Wärmekapazität der Salzsäure (in Joule pro Kilogramm und Kelvin)</returns>
        public static double SpezWaermekapazitaet_HCl30(double T)
        {
            // A constant with molar mass 1, so the result is 2.56 / 3.6 ≈ 0.711 whatever the
            // temperature.
            return SpezifischenWaermekapazitaetFluessigkeiten(T, 1, 2.56, 0, 0, 0, 0, 0);
        }


        /// <summary>
        /// Wärmeübertrager - Gleichstrom Wärmeübertrager
        /// </summary>
        /// <param name="T_Warm_Ein">Eingangstemperatur Warm</param>
        /// <param name="T_Kalt_Ein">Eingangstemperatur Kalt</param>
        /// <param name="m_warm">Masse (Gewicht) der warmen Flüssigkeit</param>
        /// <param name="m_kalt">Masse (Gewicht) der kalten Flüssigkeit</param>
        /// <param name="c_warm">spezifische Wärmekapazität des Warmen</param>
        /// <param name="c_kalt">spezifische Wärmekapazität des Kalten</param>
        /// <param name="A_ges">WÜT-Fläche (in Quadratmeter)</param>
        /// <param name="k">k-Wert (in Watt pro Meter und Kelvin)</param>
        /// <param name="T_Warm_Aus">Ausgangstemperatur Warm</param>
        /// <param name="T_Kalt_Aus">Ausgangstemperatur Kalt</param>
        public static void WaermetauscherGleichstrom(double T_Warm_Ein, double T_Kalt_Ein, double m_warm, double m_kalt, double c_warm, double c_kalt, double A_ges, double k, ref double T_Warm_Aus, ref double T_Kalt_Aus)
        {
            double mc_kalt = m_kalt * c_kalt;
            // If either side's product is 0, the method returns with T_Warm_Aus and T_Kalt_Aus
            // unchanged, so callers keep whatever values they passed in.
            if (mc_kalt == 0) return;

            double mc_warm = m_warm * c_warm;
            if (mc_warm == 0) return;


            double Tdiff12 = T_Warm_Ein - T_Kalt_Ein;


            // Parallel flow: the exponent is -(1 + R)·k·A / mc_warm, where R = mc_warm / mc_kalt.
            // With k·A = 0 it is 1, and both outlets equal their inlets.
            double exp = Math.Exp(-(1 + mc_warm / mc_kalt) * k * A_ges / mc_warm);
            // The fraction of the inlet difference the warm side loses. It never exceeds 1 / (1 +
            // R), so both outlets approach a common temperature but never cross.
            double exp2 = (1 - exp) / (1 + mc_warm / mc_kalt);

            T_Warm_Aus = T_Warm_Ein - exp2 * Tdiff12;
            // Energy balance: the cold side gains R times the warm side's drop. For example, R = 1
            // and a warm drop of 10 K gives a cold rise of 10 K.
            T_Kalt_Aus = T_Kalt_Ein + mc_warm / mc_kalt * (T_Warm_Ein - T_Warm_Aus);
        }

        /// <summary>
        /// Wärmeübertrager - Gleichstrom Wärmeübertrager
        /// </summary>
        /// <param name="T_Warm_Ein">Eingangstemperatur Warm</param>
        /// <param name="T_Kalt_Ein">Eingangstemperatur Kalt</param>
        /// <param name="vol_warm">Volumen (in Liter) der warmen Flüssigkeit</param>
        /// <param name="vol_kalt">Volumen (in Liter) der kalten Flüssigkeit</param>
        /// <param name="dichte_warm">Dichte der warmen Flüssigkeit</param>
        /// <param name="dichte_kalt">Dichte der kalten Flüssigkeit</param>
        /// <param name="c_warm">spezifische Wärmekapazität des Warmen</param>
        /// <param name="c_kalt">spezifische Wärmekapazität des Kalten</param>
        /// <param name="A_ges">WÜT-Fläche (in Quadratmeter)</param>
        /// <param name="k">k-Wert (in Watt pro Meter und Kelvin)</param>
        /// <param name="T_Warm_Aus">Ausgangstemperatur Warm</param>
        /// <param name="T_Kalt_Aus">Ausgangstemperatur Kalt</param>
        public static void WaermetauscherGleichstrom(double T_Warm_Ein, double T_Kalt_Ein, double vol_warm, double vol_kalt, double dichte_warm, double dichte_kalt, double c_warm, double c_kalt, double A_ges, double k, ref double T_Warm_Aus, ref double T_Kalt_Aus)
        {
            // Volume times density is passed on as the mass. The mass overload then applies c_warm
            // and c_kalt.
            double m_kalt = vol_kalt * dichte_kalt;
            double m_warm = vol_warm * dichte_warm;

            WaermetauscherGleichstrom(T_Warm_Ein, T_Kalt_Ein, m_warm, m_kalt, c_warm, c_kalt, A_ges, k, ref T_Warm_Aus, ref T_Kalt_Aus);
        }


        /// <summary>
        /// Wärmeübertrager - Gegenstrom Wärmeübertrager
        /// </summary>
        /// <param name="T_Warm_Ein">Eingangstemperatur Warm</param>
        /// <param name="T_Kalt_Ein">Eingangstemperatur Kalt</param>
        /// <param name="m_warm">Masse (Gewicht) der warmen Flüssigkeit</param>
        /// <param name="m_kalt">Masse (Gewicht) der kalten Flüssigkeit</param>
        /// <param name="c_warm">spezifische Wärmekapazität des Warmen</param>
        /// <param name="c_kalt">spezifische Wärmekapazität des Kalten</param>
        /// <param name="A_ges">WÜT-Fläche (in Quadratmeter)</param>
        /// <param name="k">k-Wert (in Watt pro Meter und Kelvin)</param>
        /// <param name="T_Warm_Aus">Gerechnete Ausgangstemperatur Warm</param>
        /// <param name="T_Kalt_Aus">Gerechnete Ausgangstemperatur Kalt</param>
        public static void WaermetauscherGegenstrom(double T_Warm_Ein, double T_Kalt_Ein, double m_warm, double m_kalt, double c_warm, double c_kalt, double A_ges, double k, ref double T_Warm_Aus, ref double T_Kalt_Aus)
        {
            double mc_kalt = m_kalt * c_kalt;
            if (mc_kalt == 0) return;

            double mc_warm = m_warm * c_warm;
            if (mc_warm == 0) return;

            double Tdiff12 = T_Warm_Ein - T_Kalt_Ein;

            // Counter flow: the exponent is -(1 - R)·k·A / mc_warm. When R is exactly 1, exp is 1
            // and the next line uses the limit (k·A / mc_warm) / (1 + k·A / mc_warm) instead of 0/0.
            double exp = Math.Exp(-(1 - mc_warm / mc_kalt) * k * A_ges / mc_warm);
            // For R < 1 and a large k·A, exp tends to 0 and exp2 tends to 1, so the warm outlet
            // approaches the cold inlet.
            double exp2 = mc_warm / mc_kalt == 1
                ? k * A_ges / mc_warm / (1 + k * A_ges / mc_warm)
                : (1 - exp) / (1 - mc_warm / mc_kalt * exp);

            T_Warm_Aus = T_Warm_Ein - exp2 * Tdiff12;
            // The same energy balance as in parallel flow: the cold rise is R times the warm drop.
            T_Kalt_Aus = T_Kalt_Ein + mc_warm / mc_kalt * (T_Warm_Ein - T_Warm_Aus);
        }


        /// <summary>
        /// Wärmeübertrager - Gegenstrom Wärmeübertrager
        /// </summary>
        /// <param name="T_Warm_Ein">Eingangstemperatur Warm</param>
        /// <param name="T_Kalt_Ein">Eingangstemperatur Kalt</param>
        /// <param name="vol_warm">Volumen (in Liter) der warmen Flüssigkeit</param>
        /// <param name="vol_kalt">Volumen (in Liter) der kalten Flüssigkeit</param>
        /// <param name="dichte_warm">Dichte der warmen Flüssigkeit</param>
        /// <param name="dichte_kalt">Dichte der kalten Flüssigkeit</param>
        /// <param name="c_warm">spezifische Wärmekapazität des Warmen</param>
        /// <param name="c_kalt">spezifische Wärmekapazität des Kalten</param>
        /// <param name="A_ges">WÜT-Fläche (in Quadratmeter)</param>
        /// <param name="k">k-Wert (in Watt pro Meter und Kelvin)</param>
        /// <param name="T_Warm_Aus">Gerechnete Ausgangstemperatur Warm</param>
        /// <param name="T_Kalt_Aus">Gerechnete Ausgangstemperatur Kalt</param>
        public static void WaermetauscherGegenstrom(double T_Warm_Ein, double T_Kalt_Ein, double vol_warm, double vol_kalt, double dichte_warm, double dichte_kalt, double c_warm, double c_kalt, double A_ges, double k, ref double T_Warm_Aus, ref double T_Kalt_Aus)
        {
            // The masses are formed from volume and density, in the same argument order as the
            // mass overload expects.
            double m_warm = vol_warm * dichte_warm;
            double m_kalt = vol_kalt * dichte_kalt;

            WaermetauscherGegenstrom(T_Warm_Ein, T_Kalt_Ein, m_warm, m_kalt, c_warm, c_kalt, A_ges, k, ref T_Warm_Aus, ref T_Kalt_Aus);
        }
    }
}
