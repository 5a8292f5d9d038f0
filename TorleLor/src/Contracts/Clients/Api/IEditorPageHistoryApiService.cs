using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for the editor page API service.
/// </summary>
public interface IEditorPageHistoryApiService : IApiMessageService
{
	/// <summary>
	/// Retrieves the history of a specific editor page.
	/// </summary>
	/// <param name="editorPageId">The identifier of the editor page</param>
	/// <returns>Searched editor page with its values or an error if the editor page does not exist.</returns>
	Task<FullPageHistoryApiResult> GetFullHistoryForEditorPage(Guid editorPageId);

	/// <summary>
	/// Retrieves a paginated history for a specific editor page.
	/// </summary>
	/// <param name="editorPageId">The identifier of the editor page</param>
	/// <param name="pageNumber">The pagination page number</param>
	/// <param name="pageSize">The pagination page size</param>
	/// <returns>Searched editor page with its values or an error if the editor page does not exist.</returns>
	Task<PaginatedPageHistoryApiResult> GetPaginatedHistoryItems(Guid editorPageId, int pageNumber, int pageSize);

	/// <summary>
	/// Creates or updates an editor page history for a specific editor page.
	/// </summary>
	/// <param name="dto">The data transfer object containing the editor page ID and the history items to be added or updated.</param>
	/// <returns>The result of the request operation.</returns>
	Task<RequestApiResult> UpsertPageHistory(AddHistoryElementsForEditorPageDto dto);
}
