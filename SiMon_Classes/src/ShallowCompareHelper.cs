/*
 * Compares two objects of the same type property by property through reflection, looking only at
 * public properties that carry ShallowEqualPropertyAttribute. Each marked pair of values goes
 * through the object overload of AreEqual. That overload routes strings and byte arrays to their
 * own overloads and sends everything else to object.Equals. The result is either True or an
 * UnequalPropertyValueInfo listing every property that differed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using OneOf;
using OneOf.Types;

namespace SiMon_Classes
{
	public class ShallowCompareHelper
	{
		/// <summary>
		/// Shared by all calls, and used only when a string property asks for whitespace
		/// normalisation.
		/// </summary>
		private static IWhitespaceNormaliseService _WhitespaceNormaliseService = new WhitespaceNormaliseService();

		public static OneOf<True, UnequalPropertyValueInfo> AreShallowEqual<T>(T item1, T item2) where T : IShallowEquatable<T>
		{
			Type type = typeof(T);
			PropertyInfo[] properties = type.GetProperties();
			List<PropertyInfo> unequalProperties = new List<PropertyInfo>();

			foreach (PropertyInfo propertyInfo in properties)
			{
				ShallowEqualPropertyAttribute shallowAttribute = GetShallowAttribute(propertyInfo);

				if (shallowAttribute is null)
				{
					continue;
				}

				object value1 = propertyInfo.GetValue(item1);
				object value2 = propertyInfo.GetValue(item2);

				if (!AreEqual(value1, value2, shallowAttribute))
				{
					unequalProperties.Add(propertyInfo);
				}
			}

			if (unequalProperties.Count > 0)
			{
				return new UnequalPropertyValueInfo(type, unequalProperties);
			}

			return new True();
		}

		private static ShallowEqualPropertyAttribute GetShallowAttribute(PropertyInfo propertyInfo)
		{
			return propertyInfo.GetCustomAttribute<ShallowEqualPropertyAttribute>();
		}

		public static bool AreEqual(object item1, object item2, ShallowEqualPropertyAttribute attribute)
		{
			// Both-null and same-instance pairs are handled first. After that, a single null or
			// values of different runtime types, such as int and long, count as unequal.
			if (ReferenceEquals(item1, item2))
			{
				return true;
			}

			if (item1 is null || item2 is null)
			{
				return false;
			}

			if (!item1.GetType().Equals(item2.GetType()))
			{
				return false;
			}

			var type = item1.GetType();

			switch (type)
			{
				case Type when type == typeof(string):
					var s1 = item1 as string;
					var s2 = item2 as string;
					// s1 and s2 are statically typed as string, so this binds to the string
					// overload instead of recursing into this one.
					return AreEqual(s1, s2, attribute);

				case Type when type == typeof(byte[]):
					var b1 = item1 as byte[];
					var b2 = item2 as byte[];
					return AreEqual(b1, b2);

				default:
					return object.Equals(item1, item2);
			}
		}

		public static bool AreEqual(string item1, string item2, ShallowEqualPropertyAttribute compareAttribute)
		{
			bool isTextDiffEnabled = compareAttribute.EnableTextDiff;
			bool normaliseWhitespaceEnabled = compareAttribute.NormaliseWhitespace;

			// Newline normalisation happens only when the attribute enables both text diff and
			// whitespace normalisation; either flag alone falls back to an exact ordinal
			// comparison.
			if (isTextDiffEnabled && normaliseWhitespaceEnabled)
			{
				string firstString = _WhitespaceNormaliseService.NormaliseNewLineCharacters(item1);
				string secondString = _WhitespaceNormaliseService.NormaliseNewLineCharacters(item2);

				return string.Equals(firstString, secondString);
			}
			else
			{
				return string.Equals(item1, item2);
			}
		}

		public static bool AreEqual(byte[] item1, byte[] item2)
		{
			if (item1 is null || item2 is null)
			{
				return false;
			}

			if (!item1.Length.Equals(item2.Length))
			{
				return false;
			}

			// The lengths already match, so indexing item2 by x stays in range.
			for (int x = 0; x <= item1.Length - 1; x++)
			{
				if (!item1[x].Equals(item2[x]))
				{
					return false;
				}
			}

			return true;
		}
	}
}
