/*
 * Defines immutable records for annotations and layers, plus a helper that builds an
 * EditorItemCacheDTO whose seven collections are all empty lists.
 */
using TorleLor.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TorleLor.Shared.DTO;

/// <summary>
/// Unlike the named X/Y pairs in ExtendedConnectionItemDTO, Coordinates is an unnamed tuple, so
/// code reads it as Item1 and Item2.
/// </summary>
public record AnnotationItemDTO(Guid ID, string ForegroundColor,string BackgroundColor, string AnnotationString, double HeightValue, double WidthValue,double FontSize, (double, double) Coordinates, bool IsImage);


/// <summary>
/// Layer-DTO für Macro-Editor
/// </summary>
public record LayerDto(Guid ID,string LayerName, List<Guid>Elements, double Opacity, bool IsVisible, int Index, WorkspaceLayerType LayerType);

/// <summary>
/// Helper Class for creating empty editorItemCaches
/// </summary>
public static class EditorItemCacheDTOHelper
{
    /// <summary>
    /// Returns an Empty EditorItemCacheDTO Object
    /// </summary>
    public static EditorItemCacheDTO Empty
    { 
        // Every read builds a fresh instance, so two callers never share the same lists.
        get 
        {
            // Argument order follows the EditorItemCacheDTO constructor: macro, IO, data-config,
            // connection, extended-connection, annotation, then layer lists.
            return new EditorItemCacheDTO(new List<MacroItemDTO>() { }, new List<IOItemDTO>() { },
                new List<DataKonfigItemDTO>() { }, new List<ConnectionItemDTO>() { }, new List<ExtendedConnectionItemDTO>() { },
                new List<AnnotationItemDTO>() { }, new List<LayerDto>() {});
        }
    }


}
