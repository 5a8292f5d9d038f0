/*
 * Lists priority or category levels for messages; Default is 0.
 */
namespace SiMon_Classes
{
	public enum MessagePriority
	{
		Default,
		Important,
		Success,
		Warning,
		Error,
		Trace,
		Normal,
		Information,
		Debug,
		Exception,
		Low,
		Third,
		User,
		Detail,
		Change
	}
}
