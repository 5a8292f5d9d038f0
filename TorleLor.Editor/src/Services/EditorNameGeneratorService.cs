/*
 * Turns a macro template's name into an identifier-style name. The name's words are joined in
 * PascalCase, then an underscore and eight GUID characters are appended, and anything other than
 * letters, digits and underscores is stripped out. A blank input, or a result that fails
 * validation, falls back to a random name that starts with a letter.
 */
using SiMon_Classes;
using TorleLor.Editor.Interfaces;
using System;
using System.IO;
using System.Text;

namespace TorleLor.Editor.Services;

public class EditorNameGeneratorService : IEditorMacroSNameGenerator
{
    public string GenerateEditorMacroSName(clsMacroVorlage template)
    {
        return GenerateModelName(template.sName);
    }


    public string GenerateTriggerMacroSName(string sourceDK, string targetDK)
    {
        return GetFallBackName();
    }

    public bool IsEditorMacroSName(string sname)
    {
        return false;
    }
    public bool IsEditorRegularMacroSName(string sname)
    {
        return false;
    }

    public bool IsEditorTriggerMacroSName(string sname)
    {
        return false;
    }


    /// <summary>
    /// Example: "my macro" becomes "MyMacro_3f2a9c1b". "3d view" becomes "3dView_…", which starts
    /// with a digit, fails validation and returns the fallback name.
    /// </summary>
    private static string GenerateModelName(string? modelType)
    {
        if (string.IsNullOrWhiteSpace(modelType))
            return GetFallBackName();

        // Create base name from model type
        var builder = new StringBuilder();
        AppendModelNameFromType(modelType, builder);

        builder.Append('_');

        // Add unique identifier
        AppendUniqueIdentifier(builder);

        // Sanitize and validate the final name
        var sanitized = SanitizeName(builder.ToString());

        return IsValidModelName(sanitized) ? sanitized : GetFallBackName();
    }

    private static void AppendModelNameFromType(string modelType, StringBuilder builder)
    {
        var trimmedWhitespaces = modelType.Trim();
        // RemoveEmptyEntries drops the empty pieces that repeated spaces produce, so every piece
        // has at least one character and index 0 is safe.
        var nameSpaces = trimmedWhitespaces.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        foreach (var nameSpace in nameSpaces)
        {
            var word = nameSpace[0];

            builder.Append(char.ToUpper(word));
            builder.Append(nameSpace.AsSpan(1));
        }
    }


    /// <summary>
    /// Characters are dropped, not replaced, so "Foo-Bar" becomes "FooBar".
    /// </summary>
    private static string SanitizeName(string name)
    {
        var sanitized = new StringBuilder();

        foreach (var c in name)
        {
            if (char.IsLetterOrDigit(c) || c == '_')
            {
                sanitized.Append(c);
                continue;
            }
        }

        return sanitized.ToString();
    }

    private static bool IsValidModelName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;

        if (!char.IsLetter(name[0]) && name[0] != '_')
            return false;

        for (int i = 1; i < name.Length; i++)
        {
            if (!char.IsLetterOrDigit(name[i]) && name[i] != '_')
                return false;
        }

        return true;
    }

    private static void AppendUniqueIdentifier(StringBuilder builder)
    {
        builder.Append(CreateUniqueIdentifier());
    }

    private static string CreateUniqueIdentifier()
    {
        // The default GUID format starts with eight hex digits before its first hyphen, so this
        // suffix survives sanitizing unchanged.
        return Guid.NewGuid().ToString().Substring(0, 8);
    }

    private static string GetFallBackName()
    {
        string name;
        // The random file name contains only letters, digits and one dot. The loop retries until
        // the first character is a letter, so the result is a valid identifier.
        do
        {
            name = Path.GetRandomFileName().Replace(".", "");
        } while (!char.IsLetter(name[0]));

        return name;
    }
}
