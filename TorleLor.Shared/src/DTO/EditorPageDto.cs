using System;
using System.Text.Json.Serialization;

namespace TorleLor.Shared.DTO;

/// <summary>
/// DTO für alle nötigen Objekte des Editors
/// </summary>
/// <param name="ID">ID des Editors </param>
/// <param name="Header">Überschrift für WorkspacePages</param>
/// <param name="Description">Beschreibung für Page/Editor-Projekt</param>
public record EditorPageDto(Guid ID, string Header, string Description, EditorItemCacheDTO EditorItemCache);
