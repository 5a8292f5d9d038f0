using TorleLor.Shared.Validation;

namespace TorleLor.Contracts.Validation;

/// <summary>
/// Represents a basic validator that can be used to validate other objects.
/// </summary>
public interface IValidator
{
	/// <summary>
	/// Gets the identifier of the validator.
	/// </summary>
	string Identifier { get; }

	/// <summary>
	/// Gets the settings used for validation.
	/// </summary>
	ValidationSettings Settings { get; }

	/// <summary>
	/// Gets a value indicating whether the object has been validated.
	/// </summary>
	bool Validated { get; }

	/// <summary>
	/// Gets a value indicating whether the validation was successful.
	/// </summary>
	bool Success { get; }

	/// <summary>
	/// Gets the list of failure reasons, if the validation is not successful.
	/// </summary>
	List<ValidationFailure> FailureReasons { get; }

	/// <summary>
	/// Executes the validation process.
	/// </summary>
	bool Validate();
}

/// <summary>
/// Represents a typed version of <see cref="IValidator"/> for a specific validation item.
/// </summary>
/// <typeparam name="T">The type of the object or structure to validate.</typeparam>
public interface IValidator<out T> : IValidator
{
	/// <summary>
	/// Gets the validation item.
	/// </summary>
	T ValidationItem { get; }
}
