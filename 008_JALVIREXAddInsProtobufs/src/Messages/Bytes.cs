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
    public sealed partial class Bytes
    {
        public Bytes(byte[] value) : this() { Value = value == null ? ByteString.Empty : ByteString.CopyFrom(value); }
        public byte[] ToByteArray() => Value.ToByteArray();
    }
}
