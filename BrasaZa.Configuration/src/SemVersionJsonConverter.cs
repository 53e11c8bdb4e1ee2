namespace BrasaZa.Configuration
{
    using System;
    using Newtonsoft.Json;
    using Semver;

    /// <summary>
    /// Writes a SemVersion as its string form and reads it back; a missing version stays null.
    /// </summary>
    public class SemVersionJsonConverter : JsonConverter<SemVersion>
    {
        public override void WriteJson(JsonWriter writer, SemVersion value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.ToString());
        }

        public override SemVersion ReadJson(JsonReader reader, Type objectType, SemVersion existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var text = reader.Value?.ToString();
            return string.IsNullOrEmpty(text) ? null : SemVersion.Parse(text, SemVersionStyles.Any);
        }
    }
}
