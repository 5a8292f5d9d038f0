/*
 * Annotation workspace item that reports which kind of annotation it is.
 */
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Interfaces;

public interface IAnnotationEditorItem : IEditorWorkspaceItem, IEditorItem
{ 
    AnnotationType AnnotationType { get; }
}
