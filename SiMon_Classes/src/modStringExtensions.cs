/*
 * String helpers for comparison, padding, truncation and parsing of boolean text; several of them
 * treat null or blank input as a mismatch rather than throwing.
 */
using System;
using System.Runtime.CompilerServices;

namespace SiMon_Classes
{
	public static class modStringExtensions
	{
		/// <summary>
		/// Two nulls are not equal here, because any null operand returns false.
		/// </summary>
		public static bool EqualTo(string s1, string s2)
		{
			if (s1 is null || s2 is null)
			{
				return false;
			}

			return s1.Equals(s2, StringComparison.InvariantCultureIgnoreCase);
		}

		public static bool ContainsInvariant(this string s1, string s2)
		{
			if (string.IsNullOrWhiteSpace(s1))
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(s2))
			{
				return false;
			}

			return s1.IndexOf(s2, StringComparison.InvariantCultureIgnoreCase) >= 0;
		}

		/// <summary>
		/// Cuts or pads to exactly desiredLength: "abcdef" with 4 gives "abcd", and "abc" with 5,
		/// '.' and rightAligned gives "..abc". Null or whitespace-only input becomes a string made
		/// only of fill characters.
		/// </summary>
		public static string SizeStringToLength(string inputString, int desiredLength, char fillCharacter = ' ', bool rightAligned = false)
		{
			if (string.IsNullOrWhiteSpace(inputString))
			{
				return new string(fillCharacter, desiredLength);
			}

			if (inputString.Length > desiredLength)
			{
				inputString = inputString.Substring(0, desiredLength);
			}

			if (rightAligned)
			{
				return $"{new string(fillCharacter, desiredLength - inputString.Length)}{inputString}";
			}
			else
			{
				return $"{inputString}{new string(fillCharacter, desiredLength - inputString.Length)}";
			}
		}

		public static bool IsNullOrEmpty(this string valueString)
        {
            return string.IsNullOrEmpty(valueString);
        }

        public static bool IsNullOrWhiteSpace(this string valueString)
        {
            return string.IsNullOrWhiteSpace(valueString);
        }

        public static bool EqualsOneOf(string valueString, params string[] compareValues)
        {
            // if string empty
            if (string.IsNullOrWhiteSpace(valueString))
            {
                return false;
            }

            // if array empty
            if (compareValues == null || !(compareValues.Length > 0))
            {
                return false;
            }

            // compare
            foreach (string compareValue in compareValues)
            {
                // Blank candidates are skipped; matching is ordinal and ignores case.
                if (string.IsNullOrWhiteSpace(compareValue))
                {
                    continue;
                }

                if (string.Equals(valueString, compareValue, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public static string Truncate(this string valueString, int maxLength, string truncationSuffix = "")
        {
            // The suffix is added after cutting, so the result can exceed maxLength:
            // "abcdef".Truncate(3, "...") gives "abc...". A null string stays null.
            return valueString?.Length > maxLength
                ? valueString.Substring(0, maxLength) + truncationSuffix
                : valueString;
        }

		public static bool FBStringToBool(string valueString)
		{
			// Only integer text equal to 1 gives true; non-integer text makes int.Parse throw a
			// FormatException.
			int parse = int.Parse(valueString);
			return parse == 1;

		}

		public static bool SQLStringToBool(string valueString)
		{
			bool result = false;

			// bool.TryParse accepts only "true" or "false" in any letter case, so "1" gives false.
			if (!bool.TryParse(valueString, out result))
			{
				return false;
			}

			return result;
		}
	}
}
