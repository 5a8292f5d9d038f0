using SiMon_Common.ReturnValues;

namespace TorleLor.Contracts.Extensions;

public static class LoggingManagerExtensions
{
	public static void LogError(this ILoggingManager logger, OneOf.Types.Error<ErrorData> error)
	{
		var (message, exception) = error.Value;
		// A null message means nothing is logged, even when an exception is present.
		if (message is null)
			return;

		if (exception is null)
		{
			logger.LogError(message);
		}
		else
		{
			// The message becomes part of the format template with its braces escaped, so they
			// are not read as placeholders; the exception fills slot {0}.
			logger.LogError($"{message.Replace("{", "{{").Replace("}", "}}")}, exception: {{0}}", exception);
		}
	}
}
