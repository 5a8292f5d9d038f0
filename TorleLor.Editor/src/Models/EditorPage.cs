/*
 * Holds one editor page as an observable object whose header, description, id and privilege flag
 * are written to JSON, while the loaded item cache and the unsaved-changes and issue flags are
 * left out of it. Create builds a page with a fresh id. Equality, the == and != operators and the
 * hash all compare the page id together with the header, so two pages with the same id but
 * different headers count as different.
 */
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using SiMon_Classes;

namespace TorleLor.Editor.Models
{
    /// <summary>
    /// Represents a page in the simulation.
    /// </summary>
    [DebuggerDisplay("{PageHeader}, {PageId}")]
    [JsonObject]
    public sealed partial class EditorPage : ObservableObject, ISavable, IEquatable<EditorPage>
    {
        #region Unsaved Properties

        [ObservableProperty]
        [property:JsonProperty]
        public partial bool NeedsHighPrivileges { get; set; }

        [ObservableProperty]
        [property:JsonProperty]
        public partial Guid PageId { get; set; }

        /// <summary>
        /// The loaded view parameters of this page.
        /// </summary>
        [ObservableProperty]
        [property:JsonIgnore]
        public partial EditorItemCache? LoadedCache { get; set; } = default;

        /// <summary>
        /// Boolean value indicating whether the page has unsaved changes or not.
        /// Displayed in the UI with a '*'.
        /// </summary>
        [ObservableProperty]
        [property:JsonIgnore]
        public partial bool HasUnsavedChanges { get; set; } = default;

        /// <summary>
        /// Boolean value indicating whether the page has issues or not indicated by having at least one issue message associated with the model.
        /// </summary>
        [ObservableProperty]
        [property:JsonIgnore]
        public partial bool HasIssues { get; set; } = default;

        /// <summary>
        /// Falls back to the fixed text when the description is null, empty or whitespace;
        /// PageDescription raises a change notification for this property too, so bound views
        /// refresh when it changes.
        /// </summary>
        [JsonIgnore]
        public string UIPageDescription => string.IsNullOrWhiteSpace(PageDescription) ? "No description" : PageDescription;

        #endregion

        #region Saving Properties

        [ObservableProperty]
        [property:JsonProperty] 
        public partial string PageHeader { get; set; } = "Page";

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(UIPageDescription))]
        [property:JsonProperty] 
        public partial string PageDescription { get; set; } = "Description";

        #endregion

        public static EditorPage Create(string header, string description = "")
        {
            Guid pageId = Guid.NewGuid();

            // The initializer replaces the "Page" and "Description" defaults, so Create("Intro")
            // gives a page with an empty description that shows as "No description".
            EditorPage newPage = new EditorPage()
            {
                PageId = pageId,
                PageHeader = header,
                PageDescription = description
            };

            return newPage;
        }

        public EditorItemCache? TryLoadingEditorItemCache()
        {
            try
            {
                // The new cache is only returned and LoadedCache is not set here; an exception
                // from the constructor becomes a null result.
                return new EditorItemCache();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override string ToString()
        {
            return $"Page: {PageHeader}, Id: {PageId}";
        }

        public static bool operator ==(EditorPage p1, EditorPage p2)
        {
            return AreEqual(p1, p2);
        }

        public static bool operator !=(EditorPage p1, EditorPage p2)
        {
            return !AreEqual(p1, p2);
        }

        /// <summary>
        /// Null-safe core of every equality member: two nulls are equal, a single null is not, and
        /// otherwise both the id and the header must match, with the header compared ordinally.
        /// </summary>
        public static bool AreEqual(EditorPage? p1, EditorPage? p2)
        {
            if (p1 is null && p2 is null)
                return true;
            else if (p1 is null || p2 is null)
                return false;

            return Equals(p1.PageId, p2.PageId) && string.Equals(p1.PageHeader, p2.PageHeader);
        }

        public bool Equals(EditorPage? other)
        {
            return AreEqual(this, other);
        }

        public override bool Equals(object? obj)
        {
            // Any argument that is not an EditorPage becomes null through the cast and so compares
            // unequal.
            return Equals(obj as EditorPage);
        }

        public override int GetHashCode()
        {
            // Uses the same two values as AreEqual so that equal pages hash alike; renaming a page
            // changes its hash.
            return HashCode.Combine(PageHeader.GetHashCode(), PageId.GetHashCode());
        }
    }
}
