/*
 * Provides non-throwing readers for boolean and string JsonElements that report success instead of
 * throwing when the value kind does not match.
 */
using System.Text.Json;

namespace TorleLor.Client.Library.Utility
{
    public static class JsonElementConverterExtensions
    {
        /// <summary>
        /// Only the True and False kinds succeed. A string "true" or a number fails and leaves
        /// parsed false.
        /// </summary>
        public static bool TryGetBoolean(this JsonElement je, out bool parsed)
        {
            (bool, bool) tuple = je.ValueKind switch
            {
                JsonValueKind.True => (true, true),
                JsonValueKind.False => (false, true),
                _ => (false, false)
            };

            (bool value, bool tryGetBoolean) = tuple;

            parsed = value;
            return tryGetBoolean;
        }

        /// <summary>
        /// A JSON null counts as success with a null result, while numbers, bools and other kinds
        /// fail.
        /// </summary>
        public static bool TryGetString(this JsonElement je, out string? parsed)
        {
            (string? value, bool tryGetString) = je.ValueKind switch
            {
                JsonValueKind.String => (je.GetString(), true),
                JsonValueKind.Null => (null, true),
                _ => (null, false)
            };

            parsed = value;
            return tryGetString;
        }
    }
}
