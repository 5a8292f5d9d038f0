/*
 * Stores a template's tags as a JSON string array in paramName01 and its model id as a GUID string
 * in paramName02. Each tag operation reads the whole list, changes it and writes it back
 * serialized. Tag matching ignores case using invariant culture. Nothing is cached, so every call
 * rereads the stored value.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.Enums;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Utility
{
    public static class SimulationModelDataService
    {
        /// <summary>
        /// Returns false for a blank value or invalid JSON and leaves tags empty. A JSON null
        /// deserializes to null, so the result is true with an empty list.
        /// </summary>
        public static bool TryReadTags(this clsMacroVorlage template, out List<string> tags)
        {
            tags = new List<string>();

            string? tagValue = template.GetTagValue();

            if (string.IsNullOrWhiteSpace(tagValue))
            {
                return false;
            }

            try
            {
                List<string>? deserialized = JsonSerializer.Deserialize<List<string>>(tagValue);

                if (deserialized is not null)
                {
                    tags.AddRange(deserialized);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static bool AddOrUpdateTag(this clsMacroVorlage template, string tag)
        {
            // The read result is ignored, so an unreadable value counts as no tags and the write
            // below replaces it with a list holding only the new tag.
            template.TryReadTags(out List<string> tags);

            // The duplicate check ignores case: adding "Foo" when "foo" is stored changes nothing
            // and returns true.
            if (template.HasTag(tag))
            {
                return true;
            }

            tags.Add(tag);

            return template.SetTags(tags);
        }

        public static bool RemoveTag(this clsMacroVorlage template, string tag)
        {
            template.TryReadTags(out List<string> tags);

            // Only the first case-insensitive match is removed, and a tag that is not present is
            // reported as success.
            string? matchedTag = tags.FirstOrDefault(x => x.Equals(tag, StringComparison.InvariantCultureIgnoreCase));

            if (matchedTag is null)
            {
                return true;
            }

            tags.Remove(matchedTag);

            return template.SetTags(tags);
        }

        public static bool HasTag(this clsMacroVorlage template, string tag)
        {
            template.TryReadTags(out List<string> tags);

            return tags.Any(x => x.Equals(tag, StringComparison.InvariantCultureIgnoreCase));
        }

        public static string? GetTagValue( this clsMacroVorlage template) => template.paramName01;

        /// <summary>
        /// A blank or unparsable id maps to Guid.Empty instead of failing.
        /// </summary>
        public static Guid GetModelId(this clsMacroVorlage template)
        {
            string? modelIdValue = template.paramName02;

            if (string.IsNullOrWhiteSpace(modelIdValue) || !Guid.TryParse(modelIdValue, out Guid modelId))
            {
                return Guid.Empty;
            }

            return modelId;
        }

        /// <summary>
        /// Returns false when serialization throws, leaving the stored value unchanged.
        /// </summary>
        public static bool SetTags(this clsMacroVorlage template, List<string> tags)
        {
            try
            {
                string tagsString = JsonSerializer.Serialize(tags);

                template.SetTagValue(tagsString);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static void SetTagValue(this clsMacroVorlage template, string tagValue) => template.paramName01 = tagValue;

        public static void SetModelId(this clsMacroVorlage template, Guid modelId) => template.paramName02 = modelId.ToString();
    }
}
