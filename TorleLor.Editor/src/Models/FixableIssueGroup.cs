/*
 * Groups configuration issues of one type for display. Header and detail text come from the issue
 * type's GetDescription and GetDetailDescription extensions, with the enum name passed in. The
 * non-null payloads of the issues become RelevantItems. Fix choices listed in AvailableActions are
 * picked through the generated SelectActionCommand, which records the choice and raises
 * FixActionRequested for the owner to carry out.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Attributes;
using SiMon_Common.Extensions;
using TorleLor.Editor.Enums;
using System.Collections.ObjectModel;

namespace TorleLor.Editor.Models
{
    public partial class FixableIssueGroup : ObservableObject
    {
        /// <summary>
        /// Raised after SelectedAction is updated, with the chosen action as its argument.
        /// </summary>
        public event EventHandler<FixAction> FixActionRequested;

        public List<object> RelevantItems { get; set; } = new List<object>();
        public ObservableCollection<ConfigurationIssue> Issues { get; } = new ObservableCollection<ConfigurationIssue>();
        public ObservableCollection<FixAction> AvailableActions { get; } = new ObservableCollection<FixAction>();

        public FixableIssueGroup(ConfigurationIssueType issueType, IEnumerable<ConfigurationIssue> issues)
        {
            IssueType = issueType;
            Issues.AddRange(issues);

            string name = issueType.ToString();
            Header = issueType.GetDescription(name);
            DetailDescription = issueType.GetDetailDescription(name);

            var items = issues.Where(x => x.Payload != null).Select(x => x.Payload);
            RelevantItems.AddRange(items);
        }

        [ObservableProperty]
        private FixAction _SelectedAction;

        public ConfigurationIssueType IssueType { get; set; }
        public string Header { get; private set; }
        public string DetailDescription { get; private set; }

        public bool HasRelevantItems => RelevantItems.Count > 0;

        [RelayCommand]
        private void SelectAction(FixAction action)
        {
            // A null action leaves the selection unchanged and raises no event.
            if (action == null)
                return;

            SelectedAction = action;
            FixActionRequested?.Invoke(this, action);
        }
    }
}
