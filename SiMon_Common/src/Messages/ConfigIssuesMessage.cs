/*
 * Reports whether issues exist and how many; both values are stored exactly as passed and are not
 * checked against each other.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages
{
    public class ConfigIssuesMessage : IMessage
    {
        public bool HasIssues { get; }
        public int IssueCount { get; }

        public ConfigIssuesMessage(bool hasIssues, int issueCount)
        {
            HasIssues = hasIssues;
            IssueCount = issueCount;
        }
    }
}
