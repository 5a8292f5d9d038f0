/*
 * Compares doubles within a fixed absolute tolerance, from 0.001 for three digits down to
 * 0.0000001 for seven, regardless of how large the values are.
 */
using System;

namespace SiMon_Classes
{
	public static class modDoubleExtensions
	{
		private const double Digit3Precision = 0.001;
		private const double Digit4Precision = 0.0001;
		private const double Digit5Precision = 0.00001;
		private const double Digit6Precision = 0.000001;
		private const double Digit7Precision = 0.0000001;

		public static bool Equals3DigitPrecision(double left, double right)
		{
			return EqualsXDigitPrecision(left, right, Digit3Precision);
		}

		public static bool Equals4DigitPrecision(double left, double right)
		{
			return EqualsXDigitPrecision(left, right, Digit4Precision);
		}

		public static bool Equals5DigitPrecision(double left, double right)
		{
			return EqualsXDigitPrecision(left, right, Digit5Precision);
		}

		public static bool Equals6DigitPrecision(double left, double right)
		{
			return EqualsXDigitPrecision(left, right, Digit6Precision);
		}

		public static bool Equals7DigitPrecision(double left, double right)
		{
			return EqualsXDigitPrecision(left, right, Digit7Precision);
		}

		/// <summary>
		/// The difference must be strictly below the tolerance. At three digits, 1.0 and 1.0005 are
		/// equal but 1.0 and 1.002 are not, and a NaN operand always yields false.
		/// </summary>
		private static bool EqualsXDigitPrecision(double left, double right, double precision)
		{
			return Math.Abs(left - right) < precision;
		}
	}
}
