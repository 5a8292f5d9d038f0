using System.ComponentModel;

namespace SiMon_Classes;

/// <summary>
/// The operators used in <see cref="clsRuleItem"/>.
/// <para>Description attributes are used for human readable texts instead of enum keys in the UI.</para>
/// </summary>
public enum RuleOperator
{
	[Description("None")] None = 0,              
	[Description("==")] Equals = 1,             
	[Description("!=")] NotEqual = 2,             
	[Description("<")] LessThan = 3,             
	[Description(">")] GreaterThan = 4,          
	[Description("<=")] LessThanOrEqual = 5,       
	[Description(">=")] GreaterThanOrEqual = 6,    
	[Description("Contains")] Contains = 7,         
	[Description("Does not contain")] DoesNotContain = 8,      
	[Description("Starts with")] StartsWith = 9,       
	[Description("Ends with")] EndsWith = 10,       
}
