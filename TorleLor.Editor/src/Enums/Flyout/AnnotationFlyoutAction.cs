/*
 * Annotation kinds offered by the annotation flyout: simple text or image.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum AnnotationFlyoutAction
{
    SimpleText, Image
}
