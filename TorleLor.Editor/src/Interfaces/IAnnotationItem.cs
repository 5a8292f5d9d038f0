/*
 * Annotation that raises events when its width and height or its text change.
 */
using System;

namespace TorleLor.Editor.Interfaces;

public interface IAnnotationItem
{
    event EventHandler<(double width, double height)> DimensionsChanged;
    
    event EventHandler<string> TextChanged;
}
