/*
 * Options for a validation run, such as whether to stop at the first issue found.
 */
namespace TorleLor.Shared.Validation;

public class ValidationSettings
{
    public bool SkipOnFirstValidationIssue { get; set; }

    /// <summary>
    /// Each access returns a new instance, so changing it does not affect later callers.
    /// </summary>
    public static ValidationSettings Default => new()
                                                {
                                                    SkipOnFirstValidationIssue = false,
                                                };
}
