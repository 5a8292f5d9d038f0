/*
 * Builds the requests of the 'pages/history' controller for reading a page's full or paged history
 * and for adding an entry with PUT.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class PageHistoryAction: ApiAction {
    private PageHistoryAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "pages/history";

    public static PageHistoryAction GetFullHistory(Guid editorPageId)
        => new(HttpMethod.Get, editorPageId.ToString(), "full");
    /// <summary>
    /// The page number takes the place of 'full' as the second segment, so page 3 gives the page id
    /// followed by '3'.
    /// </summary>
    public static PageHistoryAction GetPagedHistory(Guid editorPageId, int pageNumber)
        => new(HttpMethod.Get, editorPageId.ToString(), pageNumber.ToString());

    public static PageHistoryAction AddHistory => new(HttpMethod.Put, "add");
}
