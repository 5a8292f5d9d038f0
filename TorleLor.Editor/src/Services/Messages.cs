/*
 * Message records announcing updates to the available macro templates, editor functions and data
 * configs.
 */
namespace TorleLor.Editor.Services;

public record AvailableMacroTemplatesUpdatedMessage(bool CollectionWasUpdated = false);

public record AvailableEditorFunctionsUpdatedMessage(bool CollectionWasUpdated = false);

public record AvailableDataKonfigsUpdatedMessage(bool CollectionWasUpdated = false);
