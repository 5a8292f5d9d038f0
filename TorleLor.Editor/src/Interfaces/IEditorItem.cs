/*
 * Base contract of every editor item: a settable Guid identity.
 */
namespace TorleLor.Editor.Interfaces;

public interface IEditorItem
{
    Guid ID { get; set; }
}
