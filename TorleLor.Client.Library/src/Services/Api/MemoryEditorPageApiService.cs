/*
 * Implements the editor-page API without network calls. Pages live in a per-instance dictionary
 * keyed first by user id, then by page id, and every method completes synchronously behind an
 * async signature. The HttpClient only reaches the base constructor, and no method here sends a
 * request. Adding a page creates the user's entry on first use, whereas reads and deletes for an
 * unknown user return NoContent; all data is lost with the instance.
 */
using ReturnValues = SiMon_Common.ReturnValues;
using SiMon_Common.Extensions;
using OneOf.Types;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api
{
    public class MemoryEditorPageApiService : ApiMessageService, IEditorPageApiService
    {
        /// <summary>
        /// The outer key is the user id and the inner key the page id. Inner dictionaries are
        /// created on a user's first add and are never removed, even once emptied.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<Guid, EditorPageDto>> _UserAndPages = new Dictionary<Guid, Dictionary<Guid, EditorPageDto>>();

        public MemoryEditorPageApiService(HttpClient httpClient, ClientUserInfo userInfo) : base(httpClient, userInfo) { }

        public async Task<SingleEditorPageApiResult> AddNewPageForUser(Guid userId, EditorPageForCreationDTO editorPage)
        {
            if (!_UserAndPages.TryGetValue(userId, out var userPages))
            {
                userPages = new Dictionary<Guid, EditorPageDto>();
                _UserAndPages[userId] = userPages;
            }

            // The id is generated here, so callers learn it only from the returned EditorPageDto.
            var pageId = Guid.NewGuid();

            var createdPage = new EditorPageDto(pageId, editorPage.Header, editorPage.Description, editorPage.EditorItemCache);
            // Dictionary.Add throws on a duplicate key. With a new Guid that can't happen here,
            // but the overload that takes a caller-supplied pageId returns no content if that id is
            // already stored for the user.
            userPages.Add(pageId, createdPage);
            // Awaiting an already completed task keeps the method async without any real waiting.
            await Task.CompletedTask;

            return createdPage.AsSuccess();
        }

        public async Task<SingleEditorPageApiResult> AddNewPageForUser(Guid userId, Guid pageId, EditorPageForCreationDTO editorPage)
        {
            if (!_UserAndPages.TryGetValue(userId, out var userPages))
            {
                userPages = new Dictionary<Guid, EditorPageDto>();
                _UserAndPages[userId] = userPages;
            }

            
            var createdPage = new EditorPageDto(pageId, editorPage.Header, editorPage.Description, editorPage.EditorItemCache);
            // Returns no content if this user already has a page with pageId.
            if (userPages.ContainsKey(pageId))
                return new ReturnValues.NoContent($"User with id {userId} already has a page with id {pageId}");
            userPages.Add(pageId, createdPage);
            await Task.CompletedTask;

            return createdPage.AsSuccess();
        }

        public async Task<RequestWithNoContentApiResult> DeletePageForUser(Guid userId, Guid pageId)
        {
            if(!_UserAndPages.TryGetValue(userId, out var userPages))
            {
                return new ReturnValues.NoContent($"Did not find user with id {userId}");
            }

            // Removing a user's last page leaves an empty inner dictionary, so that user is still
            // found by later calls.
            var removed = userPages.Remove(pageId);
            if(!removed)
                return new ReturnValues.NoContent($"Did not find page with id {pageId} for user with id {userId}");

            await Task.CompletedTask;

            return new Success();
        }

        public async Task<EditorPagesApiResult> GetAllEditorPagesForUser(Guid userId)
        {
            if (!_UserAndPages.TryGetValue(userId, out var userPages))
            {
                return new ReturnValues.NoContent($"Did not find user with id {userId}");
            }

            // ToList copies the values, so later adds or deletes don't change the returned list. A
            // user whose pages were all deleted gets a success with an empty list, while a user
            // who was never added gets NoContent.
            var pages = userPages.Values.ToList();
            
            await Task.CompletedTask;
            
            return pages.AsSuccess();
        }

        public async Task<SingleEditorPageApiResult> GetSingleEditorPageForUser(Guid userId, Guid pageId)
        {
            if (!_UserAndPages.TryGetValue(userId, out var userPages))
            {
                return new ReturnValues.NoContent($"Did not find user with id {userId}");
            }

            if (!userPages.TryGetValue(pageId, out var editorPage))
            {
                return new ReturnValues.NoContent($"Did not find page with id {pageId} for user with id {userId}");
            }

            await Task.CompletedTask;

            return editorPage.AsSuccess();
        }
    }
}
