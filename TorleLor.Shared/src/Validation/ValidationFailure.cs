/*
 * One validation failure: a reason plus any number of attached objects, kept in the order they
 * were passed.
 */
using System.Collections.Generic;

namespace TorleLor.Shared.Validation;

public class ValidationFailure
{
    public string FailureReason { get; }
    public List<object> RelevantObjects { get; } = [];

    public ValidationFailure(string failureReason, params object[] relevantObjects)
    {
        this.FailureReason = failureReason;
        // Passing no extra arguments leaves the list empty.
        this.RelevantObjects.AddRange(relevantObjects);
    }
}
