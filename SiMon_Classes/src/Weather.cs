/*
 * Fetches a weather forecast as XML for a latitude/longitude pair and turns each forecast time
 * slot into a WeatherDetails record of display-ready strings. GetWeather builds the request URL
 * and loads the response into an XmlDocument. It rejects bodies that contain both the texts
 * "message" and "cod", and otherwise passes the re-parsed XElement to GetWeatherInfo.
 * GetWeatherInfo maps every "time" element to a record and uses DayOfTheWeek and WeatherIconPath
 * for the day name and icon path. Inside GetWeather, any failure, whether network, XML or number
 * parsing, ends in an empty list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SiMon_Classes
{
    /// <summary>
    /// Holds no state besides the constant key, so every GetWeather call makes a fresh request and
    /// returns new objects.
    /// </summary>
    public class Weather
    {

        // Daten werden von OpenWeatherMaps.org bezogen.
        // Diese können als Xml Dokument importiert und verarbeitet werden.

        public class WeatherDetails
        {

            private string m_Weather;
            /// <summary>
            /// Holds the raw numeric condition code from the symbol element's "number" attribute as
            /// text, not a readable description.
            /// </summary>
            public string Weather
            {
                get
                {
                    return m_Weather;
                }
                set
                {
                    m_Weather = value;
                }
            }

            private string m_WeatherIcon;
            /// <summary>
            /// Relative path built by WeatherIconPath from the condition code and one character of
            /// the symbol's "var" attribute.
            /// </summary>
            public string WeatherIcon
            {
                get
                {
                    return m_WeatherIcon;
                }
                set
                {
                    m_WeatherIcon = value;
                }
            }

            private string m_WeatherDay;
            /// <summary>
            /// English weekday name such as "Monday", because DayOfWeek.ToString returns the enum
            /// member name whatever the current culture is.
            /// </summary>
            public string WeatherDay
            {
                get
                {
                    return m_WeatherDay;
                }
                set
                {
                    m_WeatherDay = value;
                }
            }

            private string m_Temperature;
            public string Temperature
            {
                get
                {
                    return m_Temperature;
                }
                set
                {
                    m_Temperature = value;
                }
            }

            private string m_MaxTemperature;
            /// <summary>
            /// Text form of the rounded maximum with a trailing degree sign, for example "21.46°".
            /// </summary>
            public string MaxTemperature
            {
                get
                {
                    return m_MaxTemperature;
                }
                set
                {
                    m_MaxTemperature = value;
                }
            }

            private string m_MinTemperature;
            public string MinTemperature
            {
                get
                {
                    return m_MinTemperature;
                }
                set
                {
                    m_MinTemperature = value;
                }
            }

            private string m_WindDirection;
            /// <summary>
            /// Passed through as the "code" attribute of the windDirection element, without any
            /// conversion.
            /// </summary>
            public string WindDirection
            {
                get
                {
                    return m_WindDirection;
                }
                set
                {
                    m_WindDirection = value;
                }
            }

            private string m_WindSpeed;
            /// <summary>
            /// Value of the "mps" attribute with the unit appended, for example "3.6" becomes
            /// "3.6mps".
            /// </summary>
            public string WindSpeed
            {
                get
                {
                    return m_WindSpeed;
                }
                set
                {
                    m_WindSpeed = value;
                }
            }

            private string m_Humidity;
            /// <summary>
            /// Humidity value with a percent sign appended, for example "81" becomes "81%".
            /// </summary>
            public string Humidity
            {
                get
                {
                    return m_Humidity;
                }
                set
                {
                    m_Humidity = value;
                }
            }

            private string m_Pressure;
            /// <summary>
            /// Pressure value with "hPa" appended as a unit suffix.
            /// </summary>
            public string Pressure
            {
                get
                {
                    return m_Pressure;
                }
                set
                {
                    m_Pressure = value;
                }
            }

            private DateTime m_RealDate;
            /// <summary>
            /// Start of the forecast slot, parsed from the "from" attribute. It is the only
            /// non-string member, so it is the one to sort or compare records by.
            /// </summary>
            public DateTime RealDate
            {
                get
                {
                    return m_RealDate;
                }
                set
                {
                    m_RealDate = value;
                }
            }

        }

        /// <summary>
        /// Sent as the APPID query parameter on every forecast request.
        /// </summary>
        private const string APP_ID = "YOUR_OPENWEATHERMAP_APP_ID";

        /// <summary>
        /// Maps numeric condition codes to German texts through DescriptionAttribute. The codes are
        /// sparse, and some texts repeat (502 and 503, 802 and 803), so a text does not identify
        /// exactly one code.
        /// </summary>
        private enum WeatherCodes
        {
            [Description("Gewitter mit leichtem Regen")]
            GewitterMitLeichtemRegen = 200,
            [Description("Gewitter mit Regen")]
            GewitterMitRegen = 201,
            [Description("Gewitter mit starkem Regen")]
            GewitterMitStarkemRegen = 202,
            [Description("Leichte Gewitter")]
            LeichteGewitter = 210,
            [Description("Gewitter")]
            Gewitter = 211,
            [Description("Schwere Gewitter")]
            SchwereGewitter = 212,
            [Description("Einige Gewitter")]
            EinigeGewitter = 221,
            [Description("Gewitter mit leichtem Nieselregen")]
            GewitterMitLeichtemNieselregen = 230,
            [Description("Gewitter mit Nieselregen")]
            GewitterMitNieselregen = 231,
            [Description("Gewitter mit starkem Nieselregen")]
            GewitterMitStarkemNieselregen = 232,
            [Description("Leichtes Nieseln")]
            LeichtesNieseln = 300,
            [Description("Nieseln")]
            Nieseln = 301,
            [Description("Starkes Nieseln")]
            StarkesNieseln = 302,
            [Description("Leichter Nieselregen")]
            LeichterNieselregen = 310,
            [Description("Nieselregen")]
            Nieselregen = 311,
            [Description("Starker Nieselregen")]
            StarkerNieselregen = 312,
            [Description("Nieselschauer")]
            Nieselschauer = 321,
            [Description("Leichter Regen")]
            LeichterRegen = 500,
            [Description("Mäßiger Regen")]
            MaessigerRegen = 501,
            [Description("Sehr starker Regen")]
            SehrStarkerRegen = 502,
            [Description("Sehr starker Regen")]
            SehrStarkerRegen2 = 503,
            [Description("Starkregen")]
            Starkregen = 504,
            [Description("Eisregen")]
            Eisregen = 511,
            [Description("Leichte Regenschauer")]
            LeichteRegenschauer = 520,
            [Description("Regenschauer")]
            Regenschauer = 521,
            [Description("Heftige Regenschauer")]
            HeftigeRegenschauer = 522,
            [Description("Mäßiger Schnee")]
            MaessigerSchnee = 600,
            [Description("Schnee")]
            Schnee = 601,
            [Description("Heftiger Schneefall")]
            HeftigerSchneefall = 602,
            [Description("Graupel")]
            Graupel = 611,
            [Description("Schneeschauer")]
            Schneeschauer = 621,
            [Description("Trüb")]
            Trueb = 701,
            [Description("Rauch")]
            Rauch = 711,
            [Description("Dunst")]
            Dunst = 721,
            [Description("Sand")]
            Sand = 731,
            [Description("Nebel")]
            Nebel = 741,
            [Description("Klarer Himmel")]
            KlarerHimmel = 800,
            [Description("Ein paar Wolken")]
            EinPaarWolken = 801,
            [Description("Überwiegend Bewölkt")]
            UeberwiegendBewoelkt = 802,
            [Description("Überwiegend Bewölkt")]
            UeberwiegendBewoelkt2 = 803,
            [Description("Wolkenbedeckt")]
            Wolkenbedeckt = 804,
            [Description("Tornado")]
            Tornado = 900,
            [Description("Tropensturm")]
            Tropensturm = 901,
            [Description("Hurrikan")]
            Hurrikan = 902,
            [Description("Kalt")]
            Kalt = 903,
            [Description("Heiß")]
            Heiss = 904,
            [Description("Windig")]
            Windig = 905,
            [Description("Hagel")]
            Hagel = 906,
            [Description("Setzend / Einstellend")]
            Einstellung = 950,
            [Description("Windstille")]
            Windstille = 951,
            [Description("Leichte Brise")]
            LeichteBrise = 952,
            [Description("Milde Brise")]
            MildeBrise = 953,
            [Description("Mäßige Brise")]
            MaessigeBrise = 954,
            [Description("Frische Brise")]
            FrischeBrise = 955,
            [Description("Starke Brise")]
            StarkeBrise = 956,
            [Description("Hochwind, annähender Sturm")]
            HochwindAnnaehernderSturm = 957,
            [Description("Sturm")]
            Sturm = 958,
            [Description("Schwerer Sturm")]
            SchwererSturm = 959,
            [Description("Gewitter")]
            Gewitter2 = 960,
            [Description("Heftiges Gewitter")]
            HeftigesGewitter = 961,
            [Description("Orkan")]
            Orkan = 962,
        }

        /// <summary>
        /// The coordinates are inserted into the query exactly as given, so the caller decides
        /// their format, for example "52.52" and "13.40".
        /// </summary>
        public static List<WeatherDetails> GetWeather(string latitude, string longitude)
        {
            // mode=xml makes the body loadable by XmlDocument, and units=metric makes the
            // temperature attributes arrive in degrees Celsius.
            var path = String.Format("http://api.openweathermap.org/data/2.5/forecast?lat=" + latitude + "&lon=" + longitude + "&mode=xml&units=metric&APPID=" + APP_ID);
            try
            {

                var xmlDocument = new XmlDocument();
                // Loading from a URL string performs a synchronous HTTP GET and parses the body,
                // blocking the calling thread until the response arrives.
                xmlDocument.Load(path);

                string xml = xmlDocument.InnerXml;

                // The body is scanned as raw text. It is parsed only unless both "message" and
                // "cod" occur, so a body containing just one of the two words still goes on to
                // parsing.
                if (!xml.Contains("message") || !xml.Contains("cod"))
                {
                    // Re-parsed into LINQ to XML because GetWeatherInfo queries an XElement, not
                    // an XmlDocument.
                    XElement xEl = XElement.Load(new StringReader(xml));
                    return GetWeatherInfo(xEl);
                }
                else
                {
                    // A body with both markers is treated as an error response and yields an empty
                    // list.
                    return new List<WeatherDetails>();
                }
            }
            catch (Exception)
            {
                // Network errors, malformed XML, missing elements and unparseable numbers all end
                // here. Callers therefore see the same empty list for a failure and for a forecast
                // with no slots.
                return new List<WeatherDetails>();
            }

        }

        /// <summary>
        /// Descendants searches every depth, so each "time" element anywhere under xEl becomes one
        /// record. All child elements and attributes read are required, and a missing one throws
        /// NullReferenceException once the query runs.
        /// </summary>
        public static List<WeatherDetails> GetWeatherInfo(XElement xEl)
        {
            var weatherInfo = from el in xEl.Descendants("time")
                              select new WeatherDetails()
                              {
                                  // For a temperature max="21.456", the value is parsed with en-US
                                  // rules into 21.456 and rounded to 21.46. It is then turned back
                                  // into text with the current culture, giving "21.46°" under a
                                  // dot-decimal culture and "21,46°" under a comma-decimal one.
                                  Humidity = el.Element("humidity").Attribute("value").Value + "%",
                                  MaxTemperature = Math.Round(Convert.ToDouble(el.Element("temperature").Attribute("max").Value, CultureInfo.GetCultureInfo("en-us")), 2) + "°",
                                  MinTemperature = Math.Round(Convert.ToDouble(el.Element("temperature").Attribute("min").Value, CultureInfo.GetCultureInfo("en-us")), 2) + "°",
                                  Weather = el.Element("symbol").Attribute("number").Value,
                                  WeatherDay = DayOfTheWeek(el),
                                  WeatherIcon = WeatherIconPath(el),
                                  WindDirection = el.Element("windDirection").Attribute("code").Value,
                                  WindSpeed = el.Element("windSpeed").Attribute("mps").Value + "mps",
                                  Pressure = el.Element("pressure").Attribute("value").Value + "hPa",
                                  RealDate = Convert.ToDateTime(el.Attribute("from").Value)
                              };

            // ToList runs the deferred query here, so any parsing exception is thrown inside this
            // call and not later during enumeration by the caller.
            return weatherInfo.ToList();
        }

        private static string DayOfTheWeek(XElement el)
        {
            // Parses "from" separately from RealDate, also with Convert.ToDateTime and the current
            // culture, so both values come from the same text by the same rules.
            DayOfWeek weekday = Convert.ToDateTime(el.Attribute("from").Value).DayOfWeek;
            return weekday.ToString();
        }

        private static string WeatherIconPath(XElement el)
        {
            string strImageName = el.Element("symbol").Attribute("var").Value;
            string weatherCode = el.Element("symbol").Attribute("number").Value;
            // Takes the third character of "var", for example "abc" gives "c". ElementAt throws if
            // "var" has fewer than three characters.
            string nachtIcon = strImageName.ElementAt(2).ToString();
            // For number "500" and var "abc" the result is "WeatherIcons/500c.png"; the path is
            // relative and the file itself is not checked.
            return String.Format("WeatherIcons/{0}{1}.png", weatherCode, nachtIcon);
        }

    }
}
