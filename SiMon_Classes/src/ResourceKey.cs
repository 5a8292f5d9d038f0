/*
 * Names the theme resource keys. Every Description attribute repeats its member's name exactly, so
 * the description and ToString give the same key text.
 */
using System.ComponentModel;

namespace SiMon_Classes;

public enum ResourceKey
{
	/// <summary>
	/// Primary is 0; no explicit values are set, so each key's number follows its position.
	/// </summary>
	[Description("Primary")]
	Primary,
	[Description("Primary2")]
	Primary2,
	[Description("Primary3")]
	Primary3,
	[Description("Text_Main")]
	Text_Main,
	[Description("Element_NonInteraction")]
	Element_NonInteraction,
	[Description("Element_Interaction")]
	Element_Interaction,
	[Description("Element_Interaction_Off")]
	Element_Interaction_Off,
	[Description("Background_Main")]
	Background_Main,
	[Description("Background_Secondary")]
	Background_Secondary,
	[Description("Background_Tertiary")]
	Background_Tertiary,
	[Description("Background_Expanded")]
	Background_Expanded,
	[Description("Background_Flyout")]
	Background_Flyout,
	[Description("Background_Toast")]
	Background_Toast,
	[Description("Background_Expanded_Off")]
	Background_Expanded_Off,
	[Description("Background_AlmostTransparent")]
	Background_AlmostTransparent,
	[Description("Text_Contrast")]
	Text_Contrast,
	[Description("Text_Contrast_Off")]
	Text_Contrast_Off,
	[Description("Text_Unselected")]
	Text_Unselected,
	
	/// <summary>
	/// The logo colour keys come last. Their descriptions also match the names letter for letter,
	/// so renaming a member changes its key text in both places.
	/// </summary>
	[Description("xNet_Logo_ForegroundColor")]
	xNet_Logo_ForegroundColor,
	[Description("xNet_Logo_BackgroundColor")]
	xNet_Logo_BackgroundColor,
	[Description("xNet_Logo_HighlightColor")]
	xNet_Logo_HighlightColor,
	
	[Description("SiMon_Logo_HighlightColor")]
	SiMon_Logo_HighlightColor,
	[Description("SiMon_Logo_Main")]
	SiMon_Logo_Main,
}
