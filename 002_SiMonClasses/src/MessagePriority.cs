namespace SiMon_Classes
{
	public enum MessagePriority
	{
		Default,
		Important,
		Success,
		Warning,
		Error,
		Trace
	}
}
