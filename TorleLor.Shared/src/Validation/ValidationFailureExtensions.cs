/*
 * Renders a failure's attached objects as numbered, indented JSON blocks appended to a caller's
 * StringBuilder, optionally fenced for Markdown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.Json;

namespace TorleLor.Shared.Validation;

public static class ValidationFailureExtensions
{
    private static readonly JsonSerializerOptions _JsonSerializerOptions = new()
                                                                           { WriteIndented = true };

    public static StringBuilder AppendFailureObjects(this StringBuilder builder,
                                                     ValidationFailure validationFailure,
                                                     bool useMarkDown = true)
    {
        // Numbering starts at 1 and rises only for items that serialized, so skipped items leave
        // no gaps.
        int attachedItemCounter = 1;
        foreach (object item in validationFailure.RelevantObjects)
        {
            // An object that throws while serializing, or yields only whitespace, is skipped
            // silently instead of ending the loop.
            if (!TrySerializeObject(item, out string? serializedObject))
                continue;

            builder.Append("Attached item ").Append(attachedItemCounter).AppendLine(": ").AppendLine();

            // Markdown mode wraps each block in a json code fence; plain mode writes the JSON
            // alone.
            if (useMarkDown)
                builder.AppendLine("```json");

            builder.AppendLine(serializedObject);

            if (useMarkDown)
                builder.AppendLine("```");

            attachedItemCounter++;
        }

        // The same builder is returned, so calls can be chained.
        return builder;
    }

    private static bool TrySerializeObject(object item,
                                           [NotNullWhen(true)]
                                           out string? serializedObject)
    {
        serializedObject = null;

        try
        {
            serializedObject = JsonSerializer.Serialize(item, _JsonSerializerOptions);
            return !string.IsNullOrWhiteSpace(serializedObject);
        }
        catch (Exception)
        {
            // Any exception counts as failure, and the out value stays null.
            return false;
        }
    }
}
