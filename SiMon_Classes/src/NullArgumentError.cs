/*
 * Holds one object, given at construction and exposed read-only as ArgumentName.
 */
using System.Diagnostics;

namespace SiMon_Classes;

public class NullArgumentError
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object _ArgumentName;

    public object ArgumentName => _ArgumentName;

    public NullArgumentError(object argumentName) => _ArgumentName = argumentName;
}
