/*
 * Lists the UI languages; each Description holds the lowercase language name.
 */
namespace SiMon_Classes;

using System.ComponentModel;

public enum LocalisationType
{
	[Description("english")]
	English,
	
	[Description("german")]
	German
}
