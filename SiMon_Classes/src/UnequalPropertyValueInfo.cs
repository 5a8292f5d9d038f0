/*
 * Pairs a type with a list of its properties that were reported as unequal.
 */
namespace SiMon_Classes;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public struct UnequalPropertyValueInfo
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Type _ItemType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<PropertyInfo> _UnequalProperties;

    /// <summary>
    /// The list is kept by reference, so later changes made by the caller show through
    /// UnequalProperties; a default instance has both fields null.
    /// </summary>
    public UnequalPropertyValueInfo(Type itemType, List<PropertyInfo> unequalProperties)
    {
        _ItemType = itemType;
        _UnequalProperties = unequalProperties;
    }

    public Type ItemType => _ItemType;

    public List<PropertyInfo> UnequalProperties => _UnequalProperties;
}
