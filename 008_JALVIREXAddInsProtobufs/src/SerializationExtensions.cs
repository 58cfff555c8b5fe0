/*
 * Extension methods that convert objects, and string-keyed object dictionaries, into protobuf
 * ByteString values and back, all through one shared MessagePack typeless serializer.
 */
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;

namespace JALVIREX.AddIns.Protobufs
{
    public static class SerializationExtensions 
    {
        private static ISerializer _serializer = new MessagePackTypeLessSerializer();
        public static ByteString Serialize(this object ex)
        {
            // ByteString.CopyFrom copies the serialized array into an immutable ByteString.
            return ByteString.CopyFrom(_serializer.Serialize(ex));
        }
        public static IDictionary<string, ByteString> Serialize(this IDictionary<string, object> properties)
        {
            return properties.ToDictionary(p => p.Key, p => p.Value.Serialize());
        }
        public static T Deserialize<T>(this ByteString bytes) where T : class
        {
            byte[] asByteArray = bytes.ToByteArray();

            return _serializer.Deserialize<T>(asByteArray);
        }
        public static IDictionary<string, T> Deserialize<T>(this IDictionary<string, ByteString> properties) where T : class
        {
            // Keys are kept as they are. If any single value fails its type check, the
            // ArgumentException aborts the whole dictionary.
            return properties.ToDictionary(p => p.Key, p => p.Value.Deserialize<T>());
        }
    }
}
