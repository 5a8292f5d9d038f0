/*
 * Turns stored date-setting text into three forms: a DateTime bound for filtering, a readable
 * preview string, and a clsDiagramDate that records whether the setting is absolute, relative or
 * unset. The text is lower-cased and split on '|' into a start token, an optional numeric offset
 * and an optional unit token. Start and unit tokens are matched against the lower-cased enum
 * descriptions of RelativeStartingTime and OffsetUnit, and any other start token is tried as a
 * date in the viewer input culture. Each public method catches every exception, logs it and
 * returns a default instead of throwing.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SiMon_Classes
{
    /// <summary>
/// Parser class for converting string representations of dates and offsets into
/// strongly typed date objects used in the diagram settings.
/// </summary>
    public static class DiagramSettingsParser
    {
        /// <summary>
        /// Fixed day.month.year 24-hour pattern used by GetReadableDate for the preview,
        /// independent of the culture the input was parsed with.
        /// </summary>
        private const string _DisplayDateTimeStringFormat = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
/// Parses a string representation of a date and an optional offset into a date object.
/// </summary>
        /// <param name="dateString">The string representation of the date. Can be empty, null or a combination of date and offset string.</param>
        /// <param name="dateIdentifier"></param>
        /// <returns>The parsed date object.  If the string is empty or null the function will return <see cref="DateTime.MinValue"/> if <see cref="DateIdentifier"/> is <see cref="DateIdentifier.FromDate"/> and <see cref="DateTime.MaxValue"/> if it is <see cref="DateIdentifier.ToDate"/></returns>
        public static DateTime ParseDateStringToDate(string dateString, DateIdentifier dateIdentifier)
        {
            try
            {
                // Empty or whitespace input means no bound: FromDate gets the earliest possible
                // date and ToDate the latest, so a range built from such settings excludes
                // nothing.
                if (string.IsNullOrWhiteSpace(dateString))
                {
                    return dateIdentifier == DateIdentifier.FromDate ? DateTime.MinValue : DateTime.MaxValue;
                }

                // Both clock readings are taken once here and captured by the lambda below, so a
                // single call works from one consistent moment.
                DateTime today = DateTime.Now.Date;
                DateTime currentTime = DateTime.Now;
                string value = dateString.ToLower();
                // Resolves only the start token, and the offset is applied afterwards. Unknown
                // tokens fall back to the same open bound as empty input.
                Func<string, DateTime> parseDateValue = (startDateString) =>
                {
                    string value = startDateString.ToLower();
                    var outputDate = DateTime.MinValue;

                    if (value.Equals(modEnumExtensions.GetEnumDescription(RelativeStartingTime.Today).ToLower()) == true)
                    {
                        // For ToDate the bound becomes midnight at the start of tomorrow, so all
                        // of today lies inside the range; FromDate starts at today's midnight.
                        return dateIdentifier == DateIdentifier.ToDate ? today.AddDays(1) : today;
                    }
                    else if (value.Equals(modEnumExtensions.GetEnumDescription(RelativeStartingTime.Now).ToLower()) == true)
                    {
                        return currentTime;
                    }
                    else if (DateTime.TryParse(value, modCultureExtensions._ViewerInputCulture, System.Globalization.DateTimeStyles.None, out outputDate) == true)
                    {
                        return outputDate;
                    }
                    else
                    {
                        return dateIdentifier == DateIdentifier.FromDate ? DateTime.MinValue : DateTime.MaxValue;
                    }
                };

                // Without a '|' the text is a bare start token and no offset applies. With one,
                // the parts are start, offset amount and unit, in that order.
                if (value.Contains('|') == true)
                {
                    string[] splitDateValue = value.Split('|');

                    DateTime? startDate = DateTime.MinValue;
                    // An unparseable start already yields MinValue or MaxValue here, and the
                    // offset is still applied to it. For example, a ToDate start of MaxValue plus
                    // 1 hour throws an out-of-range exception, which is caught below and ends as
                    // MaxValue again.
                    startDate = parseDateValue(splitDateValue[0]);
                    // Hours are the unit when the unit part is missing or matches none of the
                    // known descriptions.
                    Func<DateTime, double, DateTime> offsetFunc = (dt, offset) => dt.AddHours(offset);

                    double offsetValue = 0d;

                    if (splitDateValue.Count() > 1)
                    {
                        string offsetValueString = splitDateValue[1];
                        // Parsed with the current culture. If the amount is not a number, TryParse
                        // leaves it at 0, so the start date comes back unshifted.
                        double.TryParse(offsetValueString, out offsetValue);

                        if (splitDateValue.Count() > 2)
                        {
                            string offsetUnitString = splitDateValue[2];
                            string offsetUnitValue = offsetUnitString.ToLower();

                            // The lower-cased unit token is compared with each OffsetUnit
                            // description in turn, and the first match replaces the default hour
                            // offset.
                            if (offsetUnitValue == modEnumExtensions.GetEnumDescription(OffsetUnit.Minutes).ToLower())
                            {
                                offsetFunc = (dt, offset) => dt.AddMinutes(offset);
                            }
                            else if (offsetUnitValue == modEnumExtensions.GetEnumDescription(OffsetUnit.Hours).ToLower())
                            {
                                offsetFunc = (dt, offset) => dt.AddHours(offset);
                            }
                            else if (offsetUnitValue == modEnumExtensions.GetEnumDescription(OffsetUnit.Days).ToLower())
                            {
                                offsetFunc = (dt, offset) => dt.AddDays(offset);
                            }
                            else if (offsetUnitValue == modEnumExtensions.GetEnumDescription(OffsetUnit.Months).ToLower())
                            {
                                // Months and years can only be added in whole steps, so the amount
                                // is rounded with Math.Round's default to-even rule: 1.5 becomes
                                // 2, and 2.5 also becomes 2.
                                offsetFunc = (dt, offset) => dt.AddMonths((int)Math.Round(offset));
                            }
                            else if (offsetUnitValue == modEnumExtensions.GetEnumDescription(OffsetUnit.Years).ToLower())
                            {
                                offsetFunc = (dt, offset) => dt.AddYears((int)Math.Round(offset));
                            }
                        }
                    }

                    if (startDate != null)
                    {
                        // If the start date is not null, return the start date with the offset applied
                        return offsetFunc != null ? offsetFunc(startDate ?? DateTime.MinValue, offsetValue) : startDate ?? DateTime.MinValue;
                    }
                }
                else
                {
                    // Return the parsed date value, may be DateTime.MaxValue or DateTime.MinValue
                    return parseDateValue(value);
                }

            }
            catch (Exception ex)
            {
                // Any failure, including a date shifted outside the DateTime range, is logged and
                // then falls through to the open-bound default below.
                modLogWrapperClasses.LogError(ex);
            }

            // Reached after a logged exception, and gives the same open bound as empty input.
            return dateIdentifier == DateIdentifier.FromDate ? DateTime.MinValue : DateTime.MaxValue;
        }
        
        /// <summary>
/// Parses a string representation of a date and an optional offset into a preview string
/// that can be used for displaying the date and offset in a human-readable format.
/// </summary>
        /// <param name="dateString">The dateString to be parsed</param>
        /// <returns>The parsed readable string values.</returns>
        public static string ParseDateStringToPreviewDateString(string dateString)
        {
            try
            {
                // Shown when there is no usable start value: empty input, an exception, or, via
                // GetReadableDate, an unrecognized start token.
                const string noLimit = "Kein Limit (alle Werte)";
                var previewStringBuilder = new System.Text.StringBuilder();
                if (string.IsNullOrWhiteSpace(dateString))
                {
                    return noLimit;
                }

                // Lower-casing the whole string here means the unit token handed to
                // GetReadableOffset is already lower case, which its case-sensitive comparison
                // depends on.
                string value = dateString.ToLower();
                string[] valueSplit = value.Split('|');

                string startValue = valueSplit[0];
                double offsetValue = 0d;
                string offsetUnitString = null;
                // An unrecognized start token becomes the noLimit text, yet a valid offset is
                // still appended. For example, 'abc|3' previews as the noLimit text followed by '+
                // 3' and the hours description.
                previewStringBuilder.Append(GetReadableDate(startValue, noLimit));

                if (valueSplit.Length > 1)
                {
                    string offsetValueString = valueSplit[1];
                    // A non-numeric amount is reset to 0, which GetReadableOffset turns into an
                    // empty string, so nothing is appended.
                    if (double.TryParse(offsetValueString, out offsetValue) == false)
                    {
                        offsetValue = 0d;
                    }

                    if (valueSplit.Length > 2)
                    {
                        offsetUnitString = valueSplit[2];
                    }
                }

                string readableOffset = GetReadableOffset(offsetValue, offsetUnitString);
                if (string.IsNullOrWhiteSpace(readableOffset) == false)
                {
                    previewStringBuilder.Append(' ').Append(readableOffset);
                }

                return previewStringBuilder.ToString();
            }
            catch (Exception ex)
            {
                modLogWrapperClasses.LogError(ex);
            }

            return "Kein Limit (alle Werte)";
        }

        /// <summary>
        /// Returns the enum description in its original casing for relative starts, the date
        /// reformatted with the display pattern for absolute ones, and defaultValue for anything
        /// else.
        /// </summary>
        private static string GetReadableDate(string value, string defaultValue)
        {
            string convertedValue = value.ToLower();
            DateTime convertedDate = DateTime.MinValue;

            if (convertedValue.Equals(modEnumExtensions.GetEnumDescription(RelativeStartingTime.Today).ToLower()))
            {
                return modEnumExtensions.GetEnumDescription(RelativeStartingTime.Today);
            }
            else if (convertedValue.Equals(modEnumExtensions.GetEnumDescription(RelativeStartingTime.Now).ToLower()))
            {
                return modEnumExtensions.GetEnumDescription(RelativeStartingTime.Now);
            }
            else if (DateTime.TryParse(convertedValue, modCultureExtensions._ViewerInputCulture, System.Globalization.DateTimeStyles.None, out convertedDate) == true)
            {
                return convertedDate.ToString(_DisplayDateTimeStringFormat);
            }

            return defaultValue;
        }

        /// <summary>
        /// Maps the unit token to an OffsetUnit. A null or unmatched token leaves the unit empty,
        /// which the overload below treats as hours.
        /// </summary>
        private static string GetReadableOffset(double value, string unitString = null)
        {
            OffsetUnit? unit = new OffsetUnit?();
            if (unitString != null)
            {
                string offsetUnitValue = unitString;
                // CompareString with textCompare false is an ordinal, case-sensitive comparison,
                // so it matches here because the token arrives already lower-cased.
                if (Operators.CompareString(offsetUnitValue, modEnumExtensions.GetEnumDescription(OffsetUnit.Minutes).ToLower(), false) == 0)
                {
                    unit = OffsetUnit.Minutes;
                }
                else if (Operators.CompareString(offsetUnitValue, modEnumExtensions.GetEnumDescription(OffsetUnit.Hours).ToLower(), false) == 0)
                {
                    unit =OffsetUnit.Hours;
                }
                else if (Operators.CompareString(offsetUnitValue, modEnumExtensions.GetEnumDescription(OffsetUnit.Days).ToLower(), false) == 0)
                {
                    unit = OffsetUnit.Days;
                }
                else if (Operators.CompareString(offsetUnitValue, modEnumExtensions.GetEnumDescription(OffsetUnit.Months).ToLower(), false) == 0)
                {
                    unit = OffsetUnit.Months;
                }
                else if (Operators.CompareString(offsetUnitValue, modEnumExtensions.GetEnumDescription(OffsetUnit.Years).ToLower(), false) == 0)
                {
                    unit = OffsetUnit.Years;
                }
            }

            return GetReadableOffset(value, unit);
        }

        private static string GetReadableOffset(double value, OffsetUnit? unit)
        {
            // A missing unit defaults to hours, the same default ParseDateStringToDate uses.
            OffsetUnit validUnit = unit ?? OffsetUnit.Hours;
            
            var offsetUnitDescription = modEnumExtensions.GetEnumDescription(validUnit);
            int sign = Math.Sign(value);
            // Zero gets no sign, and the sign is separated from the number by a space, so -2.5
            // hours renders as '- 2.5' followed by the unit description.
            string signString = sign > 0 ? "+" : sign < 0 ? "-" : "";
            double valueAbsolute = Math.Abs(value);

            // A zero offset yields an empty string, which the preview builder treats as nothing to
            // append.
            if (valueAbsolute == 0d)
            {
                return "";
            }
            else if (valueAbsolute == 1d)
            {
                // An amount of exactly 1 or -1 uses the unit description without its final
                // character as the singular form. Any other nonzero amount keeps the full
                // description.
                var offsetUnitDescriptionSingularValue = offsetUnitDescription.Substring(startIndex: 0,
                    length: offsetUnitDescription.Length - 1);

                return $"{signString} {valueAbsolute} {offsetUnitDescriptionSingularValue}";
            }
            else
            {
                return $"{signString} {valueAbsolute} {offsetUnitDescription}";
            }
        }

        /// <summary>
/// Returns a DiagramDate object based on the provided date string.
/// </summary>
        /// <param name="dateString">The date string to be parsed.</param>
        /// <returns>
/// A DiagramDate object based on the input date string. If the input date string is null or contains only white spaces, 
/// an empty DiagramDate instance is returned. If the date string is a specific DateTime format, an absolute DiagramDate 
/// object is returned. For relative dates, a relative DiagramDate object is returned.
/// </returns>
        public static clsDiagramDate ParseDateStringToDiagramDate(string dateString)
        {
            try
            {
                // Empty input gives an unset date that still carries the original text.
                if (string.IsNullOrWhiteSpace(dateString))
                {
                    return new clsDiagramDate(dateString, DateRange.Unset);
                }

                // Every result is built with the original dateString rather than this lower-cased
                // copy, so the stored text keeps its casing.
                string value = dateString.ToLower();
                DateRange dateRange = DateRange.Unset;
                RelativeStartingTime relativeStartingTime = RelativeStartingTime.Now;
                double offsetValue = 0d;
                OffsetUnit offsetUnit = OffsetUnit.Hours;
                DateTime absoluteDateTime = DateTime.MinValue;

                string[] splitDateValue = value.Split('|');

                if (splitDateValue.Length > 0)
                {
                    string startValue = splitDateValue[0];
                    string convertedStartValue = startValue.ToLower() ;
                    DateTime convertedStartTime = DateTime.MinValue;
   
                    // The start token alone decides the range kind: a relative description, a
                    // parseable date, or otherwise unset.
                    if (convertedStartValue.Equals(modEnumExtensions.GetEnumDescription(RelativeStartingTime.Today).ToLower()))
                    {
                        dateRange = DateRange.Relative;
                        relativeStartingTime = RelativeStartingTime.Today;
                    }
                    else if (convertedStartValue.Equals(modEnumExtensions.GetEnumDescription(RelativeStartingTime.Now).ToLower()))
                    {
                        dateRange = DateRange.Relative;
                        relativeStartingTime = RelativeStartingTime.Now;
                    }
                    else if (DateTime.TryParse(convertedStartValue, modCultureExtensions._ViewerInputCulture, System.Globalization.DateTimeStyles.None, out convertedStartTime) == true)
                    {
                        // Absolute dates ignore any offset and unit parts that follow the start
                        // token.
                        dateRange = DateRange.Absolute;
                        absoluteDateTime = convertedStartTime;
                    }
                    else
                    {
                        dateRange = DateRange.Unset;
                    }
                }
    
                // Offset and unit are read only for relative starts. Without them the amount stays
                // 0 and the unit stays hours.
                if (dateRange == DateRange.Relative)
                {
                    if (splitDateValue.Length > 1)
                    {
                        string offsetValueString = splitDateValue[1];
                        // A non-numeric amount leaves offsetValue at 0, so the relative date has
                        // no shift.
                        double.TryParse(offsetValueString, out offsetValue);

                        if (splitDateValue.Length > 2)
                        {
                            string offsetUnitString = splitDateValue[2];
                            string convertedOffsetUnit = offsetUnitString.ToLower();

                            if (Operators.CompareString(convertedOffsetUnit, modEnumExtensions.GetEnumDescription(OffsetUnit.Minutes).ToLower(), false) == 0)
                            {
                                offsetUnit = OffsetUnit.Minutes;
                            }
                            else if (Operators.CompareString(convertedOffsetUnit, modEnumExtensions.GetEnumDescription(OffsetUnit.Hours).ToLower(), false) == 0)
                            {
                                offsetUnit = OffsetUnit.Hours;
                            }
                            else if (Operators.CompareString(convertedOffsetUnit, modEnumExtensions.GetEnumDescription(OffsetUnit.Days).ToLower(), false) == 0)
                            {
                                offsetUnit = OffsetUnit.Days;
                            }
                            else if (Operators.CompareString(convertedOffsetUnit, modEnumExtensions.GetEnumDescription(OffsetUnit.Months).ToLower(), false) == 0)
                            {
                                offsetUnit = OffsetUnit.Months;
                            }
                            else if (Operators.CompareString(convertedOffsetUnit, modEnumExtensions.GetEnumDescription(OffsetUnit.Years).ToLower(), false) == 0)
                            {
                                offsetUnit = OffsetUnit.Years;
                            }
                            else
                            {
                                // An unknown unit token is set to hours explicitly here.
                                offsetUnit = OffsetUnit.Hours;
                            }
                        }
                    }
                }

                // Each range kind selects a different clsDiagramDate constructor. Unset carries
                // only the text, absolute adds the parsed date, and relative adds the start kind,
                // unit and amount.
                switch (dateRange)
                {
                    case var @case when @case == DateRange.Unset:
                        {
                            return new clsDiagramDate(dateString, DateRange.Unset);
                        }

                    case var case1 when case1 == DateRange.Absolute:
                        {
                            return new clsDiagramDate(dateString, dateRange, absoluteDateTime);
                        }

                    case var case2 when case2 == DateRange.Relative:
                        {
                            return new clsDiagramDate(dateString, dateRange, relativeStartingTime, offsetUnit, offsetValue);
                        }

                    default:
                        {
                            // Fallback to an unset diagram date
                            return new clsDiagramDate(dateString, DateRange.Unset);
                        }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and fall back to an unset date that keeps the original text.
                modLogWrapperClasses.LogError(ex);
            }

            return new clsDiagramDate(dateString, DateRange.Unset);
        }
    }
}
