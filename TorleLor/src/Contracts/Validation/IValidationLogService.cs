using TorleLor.Shared.Validation.Logging;

namespace TorleLor.Contracts.Validation;

/// <summary>
/// Provides methods to validate and log validation results.
/// </summary>
public interface IValidationLogService
{
	/// <summary>
	/// Validates the validator and returns the result.
	/// Will use the default logger to log errors.
	/// </summary>
	/// <param name="validator">The validator.</param>
	/// <param name="information">The information about the validator context.</param>
	ValidationLogResult Log(IValidator validator, ValidationInformation? information = null);
}
