/*
 * Converts editor pages to and from their transfer objects, singly or as lists, and hands the item
 * cache to EditorItemCacheMapper. A page without a cache has no counterpart, so the single-item
 * methods return null for it and the list methods leave it out.
 */
using SiMon_Classes;
using TorleLor.Contracts;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;
using System;
using System.Collections.Generic;

namespace TorleLor.Editor.Mapper
{
    public static class EditorPageMapper
    {
		public static List<EditorPage> FromDto(this List<EditorPageDto> pageDTOs)
		{
			List<EditorPage> newPages = new();
			foreach (EditorPageDto pageDTO in pageDTOs)
			{
				EditorPage? newPage = pageDTO.FromDto();
				// Missing pages are skipped rather than failing the list, so three DTOs where the
				// second has no cache give two pages, in the original order.
				if (newPage == null) { continue; }

				newPages.Add(newPage);
			}

			return newPages;
		}
		public static EditorPage? FromDto(this EditorPageDto pageDTO)
		{
			EditorItemCacheDTO? editorItemCacheDto = pageDTO.EditorItemCache;
			if (editorItemCacheDto == null) { return null; }

			EditorItemCache editorItemCache = EditorItemCacheMapper.FromDto(editorItemCacheDto);

			EditorPage newPage = new()
			{
				LoadedCache = editorItemCache,
				PageDescription = pageDTO.Description,
				PageHeader = pageDTO.Header,
				PageId = pageDTO.ID
			};

			return newPage;
		}


		public static List<EditorPageDto> ToDto(List<EditorPage> pages)
		{
			List<EditorPageDto> newPageDtos = new();
			foreach (EditorPage page in pages)
			{
				EditorPageDto? newDto = page.ToDto();
				if (newDto == null) { continue; }

				newPageDtos.Add(newDto);
			}

			return newPageDtos;
		}
		public static EditorPageDto? ToDto(this EditorPage page)
		{
			Guid pageId = page.PageId;
			string? pageHeader = page.PageHeader;
			string? pageDescription = page.PageDescription;

			EditorItemCache? editorItemCache = page.LoadedCache;
			// A page with no loaded cache yields null, just as FromDto does, and the list overload
			// drops it.
			if (editorItemCache == null) { return null; }

			EditorItemCacheDTO editorItemCacheDto = EditorItemCacheMapper.ToDto(editorItemCache);

			return new EditorPageDto(pageId, pageHeader, pageDescription, editorItemCacheDto);
		}
	}
}
