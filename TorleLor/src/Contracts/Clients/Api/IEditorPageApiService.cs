using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for handling API operations related to editor pages.
/// </summary>
public interface IEditorPageApiService : IApiMessageService
{
	/// <summary>
	/// Retrieves all editor pages for a specific user.
	/// </summary>
	/// <param name="userId">The identifier of the user whose editor pages are to be retrieved.</param>
	/// <returns>All page identifiers with their titles and a result message.</returns>
	Task<EditorPagesApiResult> GetAllEditorPagesForUser(Guid userId);

	/// <summary>
	/// Retrieves a single editor page for a specific user.
	/// </summary>
	/// <param name="userId">The identifier of the user whose editor page is to be retrieved.</param>
	/// <param name="pageId">The identifier of the editor page to be retrieved.</param>
	/// <returns>The editor page and a result message.</returns>
	Task<SingleEditorPageApiResult> GetSingleEditorPageForUser(Guid userId, Guid pageId);

	/// <summary>
	/// Adds a new editor page for a specific user.
	/// </summary>
	/// <param name="userId">The identifier of the user for whom the editor page is to be added.</param>
	/// <param name="editorPage">The DTO of the editor page to be added.</param>
	/// <returns>The created editor page and a result message.</returns>
	Task<SingleEditorPageApiResult> AddNewPageForUser(Guid userId, EditorPageForCreationDTO editorPage);

	/// <summary>
	/// Adds a new editor page for a specific user.
	/// </summary>
	/// <param name="userId">The identifier of the user whose editor page is to be updated.</param>
	/// <param name="pageId">The identifier of the editor page to be added.</param>
	/// <param name="editorPage">The DTO of the editor page to be added.</param>
	/// <returns>The created editor page and a result message.</returns>
	Task<SingleEditorPageApiResult> AddNewPageForUser(Guid userId, Guid pageId, EditorPageForCreationDTO editorPage);

	/// <summary>
	/// Deletes an editor page for a specific user.
	/// </summary>
	/// <param name="userId">The identifier of the user whose editor page is to be deleted.</param>
	/// <param name="pageId">The identifier of the editor page to be deleted.</param>
	/// <returns>The empty request result.</returns>
	Task<RequestWithNoContentApiResult> DeletePageForUser(Guid userId, Guid pageId);
}
