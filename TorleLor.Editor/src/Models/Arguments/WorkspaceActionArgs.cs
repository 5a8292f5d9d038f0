/*
 * Option records for workspace actions: a base that says whether activity is tracked, and a
 * derived set of add-item switches. The property defaults enable every add switch except
 * ExpandContent. The Init preset turns all seven off, including the inherited TrackActivity.
 */
namespace TorleLor.Editor.Models.Arguments
{
    public record WorkspaceActionArgs
    {
        public bool TrackActivity { get; init; } = true;
    }


    public record AddWorkspaceItemArgs : WorkspaceActionArgs
    {
        public bool CenterItemAroundMouse { get; init; } = true;
        public bool ExpandContent { get; init; } = false;
        public bool AddToCache { get; init; } = true;
        public bool EnableSnapping { get; init; } = true;
        public bool UpdateSearch { get; init; } = true;
        public bool UpdateSearchGrid { get; init; } = true;


        /// <summary>
        /// A new instance is built on each read. Callers can adjust a copy with a with-expression
        /// without touching any shared preset.
        /// </summary>
        public static AddWorkspaceItemArgs Init => new AddWorkspaceItemArgs()
        {
            CenterItemAroundMouse = false,
            ExpandContent = false,
            AddToCache = false,
            EnableSnapping = false,
            UpdateSearch = false,
            UpdateSearchGrid = false,
            TrackActivity = false
        };

    }
}
