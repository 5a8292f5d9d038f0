/*
 * Shapes for CSV parse results. HasHeaderLine records whether a header is present, absent or
 * uncertain, and the result collections hold parsed rows as two or three typed values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Utility.Csv;

public enum HasHeaderLine { True, False, Maybe }

public interface ICsvResultCollection<T1, T2, T3>
{
	/// <summary>
	/// Holds rows as named From, To and Type tuples rather than as ICsvResult objects.
	/// </summary>
	public List<(T1 From, T2 To, T3 Type)> ParsedValues { get; }
}

public interface ICsvResultCollection<T1, T2>
{
	public List<ICsvResult<T1, T2>> ParsedValues { get; }
}

public interface ICsvResult<T1, T2>
{
	T1 Value1 { get; set; }
	T2 Value2 { get; set; }
}

public interface ICsvResult<T1, T2, T3>
{
	T1 Value1 { get; set; }
	T2 Value2 { get; set; }
	T3 Value3 { get; set; }
}
