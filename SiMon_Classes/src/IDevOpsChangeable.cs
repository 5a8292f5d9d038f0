namespace SiMon_Classes;

/// <summary>
/// Used for DevOps mass upload/download based on all available and correctly saved local configs.
/// </summary>
public interface IDevOpsChangeable
{
	/// <summary>
	/// The combination of all local save file identifier strings, mostly used for UI representation.
	/// </summary>
	/// <returns></returns>
	public string GetIdentifier();

	/// <summary>
	/// Sets the identifier(s) for all local save files.
	/// <para><see cref="DevOpsClient"/> calls this method only when the first value of the identifier array is not <see cref="string.Empty"/>.</para>
	/// </summary>
	/// <param name="identifierValues">The values to set as identifier.</param>
	public void SetIdentifier(params string[] identifierValues);

	/// <summary>
	/// Gets the save type of the object (item type downloaded from DevOps applications).
	/// </summary>
	/// <returns>The value from <see cref="DevOpsSaveType"/>.</returns>
	public DevOpsSaveType GetDevOpsSaveType();
}

/// <summary>
/// A DevOps changeable item that can also be compared with another item of its own type.
/// </summary>
/// <typeparam name="T">The implementing type.</typeparam>
public interface IDevOpsChangeable<T> : IDevOpsChangeable, IShallowEquatable<T>
{
}
