/*
 * Converts doubles and dates to and from text using fixed German culture settings for the
 * websocket and for viewer input, so the decimal separator is a comma whatever the machine's
 * culture is.
 */
using System;
using System.Globalization;

namespace SiMon_Classes
{
	public static class modCultureExtensions
	{
		public static readonly CultureInfo _WebsocketCulture = new CultureInfo("de-DE");
		public static readonly CultureInfo _ViewerInputCulture = new CultureInfo("de-DE");

		public static string ToWebsocketString(double value)
		{
			return value.ToString(_WebsocketCulture);
		}

		public static string ToWebsocketString(DateTime value)
		{
			return value.ToString(_WebsocketCulture);
		}

		public static string ToViewerInputString(double value)
		{
			return value.ToString(_WebsocketCulture);
		}

		public static string ToViewerInputString(DateTime value)
		{
			return value.ToString(_WebsocketCulture);
		}

		public static double FromWebsocketToDouble(string value, double defaultIfNotParsable = 0)
		{
			double result = defaultIfNotParsable;

			// NumberStyles.Any lets the period act as a group separator, so "3,5" parses to 3.5
			// while "3.5" parses to 35. Text that fails to parse returns defaultIfNotParsable.
			if (double.TryParse(value, NumberStyles.Any, _WebsocketCulture, out result))
			{
				return result;
			}
			else
			{
				return defaultIfNotParsable;
			}
		}

		public static DateTime? FromWebsocketToDateTime(string value, DateTime? defaultIfNotParsable = null)
		{
			DateTime? result = null;
			DateTime resultValue = DateTime.MinValue;

			// Unparsable input yields defaultIfNotParsable, which is null unless the caller
			// supplies a value.
			if (DateTime.TryParse(value, _WebsocketCulture, DateTimeStyles.None, out resultValue))
			{
				result = resultValue;
			}
			else
			{
				result = defaultIfNotParsable;
			}

			return result;
		}

		public static bool TryParseDoubleForViewerCulture(string stringValue, ref double resultValue)
		{
			resultValue = 0;

			if (string.IsNullOrWhiteSpace(stringValue))
			{
				return false;
			}

			return double.TryParse(stringValue, NumberStyles.Any, _ViewerInputCulture, out resultValue);
		}

		public static bool TryParseDateTimeForViewerCulture(string stringValue, ref DateTime resultValue)
		{
			// Now survives only for blank input; when parsing fails, DateTime.TryParse overwrites
			// resultValue with DateTime.MinValue.
			resultValue = DateTime.Now;

			if (string.IsNullOrWhiteSpace(stringValue))
			{
				return false;
			}

			return DateTime.TryParse(stringValue, _ViewerInputCulture, DateTimeStyles.None, out resultValue);
		}
	}
}
