using System;
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// Writes a <see cref="Urn"/> as its string and reads it back.
    /// </summary>
    internal sealed class UrnJsonConverter : JsonConverter<Urn>
    {
        public override void WriteJson(JsonWriter writer, Urn? value, JsonSerializer serializer)
        {
            if (value is null) writer.WriteNull(); else writer.WriteValue(value.ToString());
        }

        public override Urn? ReadJson(JsonReader reader, Type objectType, Urn? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var text = reader.Value as string;
            return string.IsNullOrEmpty(text) ? null : Urn.FromString(text!);
        }
    }
}
