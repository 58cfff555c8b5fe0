/*
 * Serializes arbitrary objects to MessagePack bytes in typeless form, so type information travels
 * with the data, and reads them back with a type check. All instances share one options object,
 * built once in the static constructor.
 */
using System;
using System.Runtime.Serialization;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace JALVIREX.AddIns.Protobufs
{
    internal sealed class MessagePackTypeLessSerializer : ISerializer
    {
        private static MessagePackSerializerOptions serializerOptions;

        static MessagePackTypeLessSerializer()
        {
            // Dotnet core add-in-process and JALVIREX-CLI cannot serialize these kind of objects.
            // Converting these object to null for serialization
            var formatterResolver = CompositeResolver.Create(
                new IMessagePackFormatter[]
                {
                    new IgnoreFormatter<nint>(),
                    new IgnoreFormatter<nuint>(),
                    new IgnoreFormatter<SerializationInfo>(),
                },
                new IFormatterResolver[]
                    { TypelessContractlessStandardResolver.Instance }
            );
            // UntrustedData turns on MessagePack's protections for untrusted input, such as
            // collision-resistant key hashing and a maximum object graph depth, when
            // deserializing.
            serializerOptions = MessagePackSerializerOptions.Standard
                .WithResolver(formatterResolver)
                .WithSecurity(MessagePackSecurity.UntrustedData);
        }

        public byte[] Serialize(object obj)
        {
            var serialized = MessagePackSerializer.Typeless.Serialize(obj, serializerOptions);
            return serialized;
        }

        public T Deserialize<T>(byte[] bytes) where T : class
        {
            // The as-cast turns both a payload of another type and a nil payload into null, so
            // both cases throw. For example, bytes produced by Serialize(null) always fail here.
            var deserialized = MessagePackSerializer.Typeless.Deserialize(bytes, serializerOptions) as T;
            if (deserialized == null)
                throw new ArgumentException($"Deserialized object is not of type {typeof(T)}");
            return deserialized;
        }
    }
}
