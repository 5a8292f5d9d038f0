/*
 * Supplies a fixed catalogue of API issue types, each with a constant GUID, name, description,
 * solving hint and auto-resolve flag. Every property is expression-bodied, so each read builds a
 * new ApiIssueType instance: two reads are different objects by reference, and edits to one
 * instance do not carry over to later reads.
 */
using TorleLor.Shared.Entities;

namespace TorleLor.Shared.Issues;

public static class ApiIssueTypes
{
    public static ApiIssueType CompilingScriptAssembly => new()
    {
        ApiIssueTypeId = new Guid("a261bc57-c51f-440f-9df4-4708ae7630b8"),
        IssueName = "Failed compiling script assembly",
        IssueDescription = "An issue occured while compiling the script assembly. This can happen if a model script changes substantially and a clean has not been performed.",
        SolvingHint = "Perform a clean.",
        ResolvesAutomaticallyOnSuccess = true
    };

    public static ApiIssueType RegisterSimulationServices => new()
    {
        ApiIssueTypeId = new Guid("db5bdedd-55a1-43e1-afe9-0f7aae2f1526"),
        IssueName = "Failed registering services",
        IssueDescription = "An issue occured while registering services, models and/or simulation definitions. This usually happens due to misconfiguring model meta data.",
        SolvingHint = "Review the last models that have received changes in their meta data.",
        ResolvesAutomaticallyOnSuccess = true
    };

    /// <summary>
    /// Unlike the two entries above, this entry sets ResolvesAutomaticallyOnSuccess to false.
    /// </summary>
    public static ApiIssueType UnhandledException => new()
    {
        ApiIssueTypeId = new Guid("aa3bdedd-55a1-42e1-aae9-0f7aae2f1531"),
        IssueName = "Unhandled exception",
        IssueDescription = "An unhandled exception occurred during api runtime",
        SolvingHint = "Check the exception details and also the locally stored logging data for more information",
        ResolvesAutomaticallyOnSuccess = false
    };
}
