/*
 * Immutable record of one configuration problem: its type, a readable description, and an optional
 * payload object that is null when not given.
 */
using TorleLor.Editor.Enums;

#nullable enable

namespace TorleLor.Editor.Models;

public class ConfigurationIssue
{
	public ConfigurationIssue(ConfigurationIssueType issueType, string issueDescription, object? payload = null)
	{
		IssueType = issueType;
		IssueDescription = issueDescription;
		Payload = payload;
	}

	public ConfigurationIssueType IssueType { get; }
	public string IssueDescription { get; }
	public object? Payload { get; }
}
