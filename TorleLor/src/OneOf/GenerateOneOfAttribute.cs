#pragma warning disable S3253 // Constructor and destructor declarations should not be redundant
#pragma warning disable S2094 // Classes should not be empty
namespace OneOf
{
	/// <summary>
	/// An attribute for <see cref="OneOf"/>. Marks a class for which OneOf code is generated.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	sealed internal class GenerateOneOfAttribute : Attribute
	{
		/// <summary>
		/// The explicit empty constructor exists only so the attribute can be applied without
		/// arguments; it holds no state.
		/// </summary>
		public GenerateOneOfAttribute() { }
	}
}
