using System;

namespace Logic.VB.Battery
{

    /// <summary>
    /// Static helpers for a battery stepped one simulated minute at a time. Power arguments are per
    /// hour and are divided by 60 to get the amount moved in one minute.
    /// </summary>
    public class SimulationBattery
    {

        public enum BatteryType
        {
            Lithium_Ion = 0,
            Nickel_Metal_Hydride = 1,
            Lead_Acid = 2,
        }


        //Gibt Status zurück: True Wenn die Batterie nicht Voll, sodass aufgeladen werden kann.
        public static bool CheckIfChargingPossible(double capacity, double currentChargeLevel)
        {
            return currentChargeLevel < capacity;
        }
        //Gibt Status zurück: True Wenn Batterie nicht leer ist, sodass entladen werden kann.
        public static bool CheckIfDischargingPossible(double currentChargeLevel)
        {
            return currentChargeLevel > 0;
        }
        //Liefert die max. Lademenge pro Simulationsminute basierend auf Batterietyp und Kapazität zurück.
        public static double GetMaximumPossibleChargeBasedOnBatteryType(SimulationBattery.BatteryType batteryType, double capacity)
        {
            double efficiency = 1.0;
            switch (batteryType)
            {
                case BatteryType.Lithium_Ion:
                    efficiency = 1.0;
                    break;
                case BatteryType.Lead_Acid:
                    efficiency = 0.5;
                    break;
                case BatteryType.Nickel_Metal_Hydride:
                    efficiency = 0.2;
                    break;
            }
            // The per-minute limit is capacity times a type factor over 60. For example, capacity
            // 60 with Lead_Acid (0.5) allows 0.5 per minute, and Lithium_Ion allows 1. A type
            // outside the switch keeps the factor 1.0.
            double possibleLoadForMinute = capacity * efficiency / 60; //in kW/min (z.B.) Ladeleistung in NewAmount umwandeln, die pro Simulationsminute ermöglicht wird.
            return possibleLoadForMinute;
        }

        //Gibt die Menge an Überschuss zurück bS. welche nicht benötigt wurde. Normal ist 0. Ausgegeben wird der Wert für den gesamten Kalenderminute.
        //batteryType - optional (gesamtkapazität wird kombiniert aus seperaten Kleiner-Batterien, der Typ muss für alle gleich sein).
        public static double AttemptCharge(double availablePower, double capacity, ref double currentChargeLevel, SimulationBattery.BatteryType batteryType = SimulationBattery.BatteryType.Lithium_Ion)
        {
            double possibleLoadForMinute = GetMaximumPossibleChargeBasedOnBatteryType(batteryType, capacity);
            // availablePower is per hour, so 120 becomes 2 per minute.
            double newAmount = availablePower / 60; //in kW umwandeln in kW/min, dafür ausgleich der Ladeszeit (Batterie merkt nicht, dass Ladezeit anders ist)
            // A positive value is the part above the type limit. It is scaled back by 60 before
            // it is returned, as in AttemptDischarge.
            double amountOverloadToCutOff = newAmount - possibleLoadForMinute;
            if(amountOverloadToCutOff > 0)
                newAmount = possibleLoadForMinute;
            else if(amountOverloadToCutOff < 0)
                amountOverloadToCutOff = 0;
            // The level is capped at capacity. An amount trimmed by this cap is added to the
            // returned value.
            double chargeplus = currentChargeLevel + newAmount;
            if (chargeplus > capacity)
            {
                amountOverloadToCutOff += chargeplus - capacity;
                chargeplus = capacity;
            }
            currentChargeLevel = chargeplus;
            amountOverloadToCutOff *= 60;
            return amountOverloadToCutOff;
        }
        //Gibt die Menge an Überschuss zurück bS. welche nicht benötigt wurde. Normal ist 0. Ausgegeben wird der Wert für den gesamten Kalenderminute.
        //batteryType - optional (gesamtkapazität wird kombiniert aus seperaten Kleiner-Batterien, der Typ muss für alle gleich sein).
        public static double AttemptDischarge(double availablePower, double capacity, ref double currentChargeLevel, SimulationBattery.BatteryType batteryType = SimulationBattery.BatteryType.Lithium_Ion)
        {
            double possibleLoadForMinute = GetMaximumPossibleChargeBasedOnBatteryType(batteryType, capacity);
            double newAmount = availablePower / 60; //in kWh umwandeln in kW/min, dafür ausgleich der Ladeszeit (Batterie merkt nicht, dass Ladezeit anders ist)
            double amountOverloadToCutOff = newAmount - possibleLoadForMinute;
            if (amountOverloadToCutOff > 0)
                newAmount = possibleLoadForMinute;
            else if (amountOverloadToCutOff < 0)
                amountOverloadToCutOff = 0;
            double deltaloss = 0;
            // Math.Abs makes a negative request drain the battery the same way as a positive one.
            double chargeplus = currentChargeLevel - Math.Abs(newAmount);
            if (chargeplus < 0)
            {
                deltaloss = chargeplus;
                chargeplus = 0;
            }
            // The result is zero or negative. For example, capacity 60 Lithium_Ion gives a limit
            // of 1 per minute. A request of 90 is 1.5 per minute, so 0.5 is over the limit. With a
            // level of 0.2 the result goes to -0.8, so the total shortfall is 1.3.
            amountOverloadToCutOff = -(amountOverloadToCutOff + Math.Abs(deltaloss)); //Verlust wird zum Überschuss hinzugefügt, da zu viel entladen wurde.

            // Scaling back to per hour turns the example above into -78.
            amountOverloadToCutOff *= 60; //gibt Überschuss aus bezogen auf die gesamte Minute (Ladezeit muss bei einer Minute beachtet werden!)

            currentChargeLevel = chargeplus;
            return amountOverloadToCutOff;
        }








    }
}
