/*
 * Wraps one EditorItemCacheDTO in its own record.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace TorleLor.Shared.DTO;


public record SingleEditorPageDTO(EditorItemCacheDTO EditorItemCache);
