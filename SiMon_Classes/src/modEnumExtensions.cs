/*
 * Reads attributes placed on enum members, falling back to the member name when no description
 * exists.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace SiMon_Classes
{
	public static class modEnumExtensions
	{
		public static string GetEnumDescription(this Enum EnumConstant)
		{
			var attr = EnumConstant.GetType().GetField(EnumConstant.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
			return attr != null && attr.Length > 0 ? attr[0].Description : EnumConstant.ToString();
		}

		public static TAttribute GetEnumAttribute<TAttribute>(Enum EnumValue)
        {
			Type enumType = EnumValue.GetType();
			string name = Enum.GetName(enumType, EnumValue);
			// SingleOrDefault gives the default when the member lacks the attribute and throws
			// when it has more than one of that type.
			return enumType.GetField(name).GetCustomAttributes(false).OfType<TAttribute>().SingleOrDefault();
		}
	}
}
