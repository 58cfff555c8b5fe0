using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs.Extensions;

namespace JALVIREX.AddIns.Protobufs
{
    internal static class LogFields
    {
        public static long? Ticks(DateTime? time) => time?.ToUniversalTime().Ticks;

        public static DateTime? Time(bool has, long ticks) => has ? new DateTime(ticks, DateTimeKind.Utc) : (DateTime?)null;

        public static void Put(MapField<string, ByteString> map, IDictionary<string, object> properties)
        {
            if (properties == null) return;
            foreach (var p in properties) map[p.Key] = Extensions.ValueBytes.ToBytes(p.Value);
        }

        public static IDictionary<string, object> Get(MapField<string, ByteString> map)
            => map.ToDictionary(p => p.Key, p => Extensions.ValueBytes.FromBytes(p.Value));
    }
}
