/*
 * Writes diagnostics through System.Diagnostics.Trace: a whole collection as one joined message, a
 * boolean change named after the calling member, and a warning when an unfinished path runs. The
 * regex is built once by the source generator and cached in a static field, so each call only runs
 * a match.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace SiMon_CommonControls.WPF.Business;

public static partial class TraceHelper
{
	public static void TraceCollection<T>(IEnumerable<T> collectionToTrace, string? header = null,
		string? separator = null)
	{
		// Null or empty input traces nothing, not even the header.
		if (collectionToTrace == null || !collectionToTrace.Any()) return;
		var separatorToUse = separator ?? Environment.NewLine;
		if (header != null) Trace.TraceInformation(header);
		Trace.TraceInformation(string.Join(separatorToUse, collectionToTrace));
	}

	[GeneratedRegex("On([\\w]+)Changed", RegexOptions.IgnoreCase, "en-DE")]
	private static partial Regex PartialOnChangedRegex();

	private static readonly Regex _PartialOnChangedRegex = PartialOnChangedRegex();

	public static void TraceBoolPropertyChange(bool value, [CallerMemberName] string caller = "")
	{
		if (string.IsNullOrWhiteSpace(caller)) return;
		// For a caller named OnIsBusyChanged, group 1 is IsBusy and the trace reads "IsBusy is now
		// True"; names that don't match the pattern are skipped without a trace.
		var match = _PartialOnChangedRegex.Match(caller);
		if (!match.Success) return;
		var text = match.Groups[1].Value;
		Trace.TraceInformation($"{text} is now {value}");
	}

	public static void TraceTodo(string message, [CallerMemberName] string caller = "")
	{
		Trace.TraceWarning($"TODO was hit: {message} ({caller})");
	}
}
