using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Attributes;
using SiMon_Common.Enums;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.Enums;

namespace TorleLor.Client.Library.Models;

/// <summary>
///     Represents a data source selection container.
/// </summary>
/// <param name="type">The type to assign to the container.</param>
/// <param name="title">An optional display name for the selector.</param>
/// <param name="description">An optional description.</param>
public partial class DataSourceTypeSelector(DataSourceType type, string title = "", string description = "") : ObservableObject
{
    /// <summary>
    /// The display name for the current selection.
    /// </summary>
    public string Title { get; } = string.IsNullOrWhiteSpace(title) ? type.ToString() : title;
    /// <summary>
    /// The display description for the current selection.
    /// </summary>
    public string Description { get; } = string.IsNullOrWhiteSpace(description) ? type.GetDescription() : description;
    /// <summary>
    /// The data source type a selector instance belongs to. 
    /// </summary>
    public DataSourceType Type { get; } = type;
    /// <summary>
    /// The icon kind to use when visualising the current type. 
    /// </summary>
    public DialogIconKind IconKind { get; set; } = type.GetIconKind();
    /// <summary>
    /// File extensions used, mainly in case of file based data sources. 
    /// </summary>
    public HashSet<string> FileExtensions { get; } = type.GetFileExtensions()
        .Select(x => x.ToNormalisedFileExtension()).ToHashSet();
    /// <summary>
    /// Command to execute when a select action was taken.
    /// </summary>
    [ObservableProperty] 
    private IAsyncRelayCommand<List<string>>? _SelectionCommand;
}
