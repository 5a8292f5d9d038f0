/*
 * Observable models for listing workflows. Each workflow holds a name, description, keywords,
 * group and two path strings. Two container types collect workflows in ObservableCollections, one
 * labelled by a language string and one by a topic string. The collections start empty rather than
 * null, so bindings can add to them without checks.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.Models;

public partial class Workflow : ObservableObject
{
    [ObservableProperty]
    private string _Name = string.Empty;

    [ObservableProperty]
    private string _Description = string.Empty;

    [ObservableProperty]
    private string _Keywords = string.Empty;

    [ObservableProperty]
    private string _Group = string.Empty;

    [ObservableProperty]
    private string _RelativePath = string.Empty;

    [ObservableProperty]
    private string _AbsolutePath = string.Empty;
}

public partial class WorkflowLanguageGroup : ObservableObject
{
    [ObservableProperty]
    private string _Language = string.Empty;

    [ObservableProperty]
    private ObservableCollection<Workflow> _Workflows = [];
}

public partial class WorkflowTopicGroup : ObservableObject
{
    [ObservableProperty]
    private string _GroupTopic = string.Empty;

    [ObservableProperty]
    private ObservableCollection<Workflow> _Workflows = [];
}
