using Google.Protobuf;

namespace JALVIREX.AddIns.Protobufs.Extensions
{
    /// <summary>
    /// Carries an <see cref="object"/> field as MessagePack bytes; null travels as no bytes.
    /// </summary>
    internal static class ValueBytes
    {
        public static ByteString ToBytes(object value) => value == null ? ByteString.Empty : value.Serialize();

        public static object FromBytes(ByteString bytes) => bytes == null || bytes.IsEmpty ? null : bytes.Deserialize<object>();
    }
}
