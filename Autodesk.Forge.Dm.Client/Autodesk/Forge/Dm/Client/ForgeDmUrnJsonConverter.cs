using System;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// Writes a <see cref="ForgeDmUrn"/> as its string and reads it back.
    /// </summary>
    internal sealed class ForgeDmUrnJsonConverter : JsonConverter<ForgeDmUrn>
    {
        public override void WriteJson(JsonWriter writer, ForgeDmUrn? value, JsonSerializer serializer)
        {
            if (value == null) writer.WriteNull(); else writer.WriteValue(value.ToString());
        }

        public override ForgeDmUrn? ReadJson(JsonReader reader, Type objectType, ForgeDmUrn? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var text = reader.Value as string;
            return string.IsNullOrEmpty(text) ? null : ForgeDmUrn.FromString(text!);
        }
    }
}
