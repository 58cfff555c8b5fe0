/*
 * Newtonsoft converter base that reads a JSON array of objects into one T holding several typed
 * lists. Subclasses pass TypeHandler entries, each pairing a "type" string with a getter for a
 * list on T. ReadJson loads each element as a JObject, finds the first handler whose Key equals
 * the element's "type" exactly (case-sensitive), and lets that handler deserialize and append the
 * element. Writing is switched off.
 */
using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    public abstract class MixedCollectionConverter<T> : JsonConverter where T : new()
    {
        public abstract class TypeHandler
        {
            public readonly string Key;

            public abstract void Handle(T mixedCollection, JObject item);

            public TypeHandler(string key)
            {
                Key = key;
            }
        }

        public class TypeHandler<U> : TypeHandler
        {
            public readonly Func<T, ICollection<U>> GetCollection;

            public TypeHandler(string key, Func<T, ICollection<U>> getCollection) : base(key)
            {
                GetCollection = getCollection;
            }

            /// <summary>
            /// Converts the element to U without the serializer passed to ReadJson, then appends it
            /// to the list the getter returns.
            /// </summary>
            public override void Handle(T mixedCollection, JObject item)
            {
                var c = GetCollection(mixedCollection);
                var o = item.ToObject<U>();
                c.Add(o);
            }
        }

        private readonly TypeHandler[] _types;

        public MixedCollectionConverter(TypeHandler[] types)
        {
            _types = types;
        }

        public override bool CanConvert(Type objectType) => objectType == typeof(T);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A fresh T is built on each call; existingValue is ignored.
            var x = new T();

            // Expects the reader on the array's start token; each Read moves to the next element
            // or to EndArray, and every element must be a JSON object.
            while (true)
            { 
                // read array element
                reader.Read();

                if (reader.TokenType == JsonToken.EndArray)
                    break;

                var obj = JObject.Load(reader);
                var type = obj["type"].Value<string>();

                // Types with no handler are skipped: with keys "folders" and "items",
                // [{"type":"folders"},{"type":"x"}] adds one folder and nothing else.
                for (int i = 0; i < _types.Length; ++i)
                {
                    if (type == _types[i].Key)
                    {
                        _types[i].Handle(x, obj);
                        break;
                    }
                }
            }

            return x;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
