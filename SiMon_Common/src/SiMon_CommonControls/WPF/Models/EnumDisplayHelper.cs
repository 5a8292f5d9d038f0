/*
 * Pairs an enum value with display text as observable properties for list binding; the extension
 * Add lets a collection initializer take value and text pairs directly.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_CommonControls.WPF.Models;

public partial class EnumDisplayHelper<TEnum>(TEnum value, string displayText) : ObservableObject
	where TEnum : Enum
{
	[ObservableProperty]
	private TEnum _Value = value;

	[ObservableProperty]
	private string _DisplayText = displayText;
}

public static class EnumDisplayHelperExtensions
{
	public static void Add<TEnum>(this List<EnumDisplayHelper<TEnum>> items, TEnum value, string displayText)
		where TEnum : Enum
	{
		items.Add(new EnumDisplayHelper<TEnum>(value, displayText));
	}
}
