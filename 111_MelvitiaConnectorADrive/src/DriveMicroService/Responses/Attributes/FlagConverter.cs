/*
 * Json.NET converter that maps a flags enum to and from a JSON array of member names. ReadJson
 * parses each name case-insensitively and adds the values together. WriteJson splits the enum's
 * ToString output on ", " and writes each part as a quoted string. It is attached to properties
 * through JsonConverter attributes, as in ItemPermissions.
 */
using System;
using Autodesk.Extensions;
using Newtonsoft.Json;
using System.Linq;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class FlagConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value != null)
            {
                // A value whose ToString is "X, Y" becomes the raw JSON ["X", "Y"]; a null value
                // writes nothing.
                var stringValue = value.ToString().Split(new[]{ ", "}, StringSplitOptions.RemoveEmptyEntries).Select(x => $"\"{x}\"");
                writer.WriteRawValue($"[{string.Join(", ", stringValue)}]");
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Stays 0 when the token is not an array, for example JSON null, so such input reads
            // as the enum's zero value.
            var enumerationValue = 0;
            
            if (reader.TokenType == JsonToken.StartArray)
            {
                reader.Read();

                while (reader.TokenType != JsonToken.EndArray)
                {
                    object value = reader.Value;

                    if (value != null)
                    {
                        // Values are summed, not OR-ed, so a repeated name counts twice: ["X","X"]
                        // with X = 2 gives 4. An unknown name makes Enum.Parse throw.
                        enumerationValue += (int) Enum.Parse(objectType, value.ToString(), true);
                    }
                    
                    // Steps to the next element; the loop stops on EndArray, leaving the reader on
                    // the array's last token as Json.NET expects after ReadJson.
                    reader.Read();
                }
            }
            return enumerationValue;
        }

        public override bool CanConvert(Type objectType)
        {
            // Returns true for every type, so it is only meaningful when attached to a specific
            // property by attribute.
            return true;
        }
    }
}
