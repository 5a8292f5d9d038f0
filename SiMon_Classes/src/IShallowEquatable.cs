/*
 * Shallow comparison result: the OneOf holds either True or an UnequalPropertyValueInfo.
 */
using OneOf;
using OneOf.Types;

namespace SiMon_Classes;

public interface IShallowEquatable<T>
{
    OneOf<True, UnequalPropertyValueInfo> ShallowEquals(T other);
}
