/*
 * Declares workflows grouped under a string language key, refreshed through UpdateWorkflows, whose
 * flag can force an update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface IWorkflowService
    {
        Dictionary<string, WorkflowLanguageGroup> WorkflowsForLanguage { get; }

        Task UpdateWorkflows(bool forceUpdate = false);
    }
}
