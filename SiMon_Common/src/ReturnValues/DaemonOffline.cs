// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

/// <summary>
/// The Docker daemon could not be reached, so the request was not carried out.
/// </summary>
public record DaemonOffline;
