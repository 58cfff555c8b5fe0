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
    public sealed partial class Guid
    {
        public Guid(System.Guid value) : this() { Value = value.ToString(); }

        public System.Guid SystemGuid => System.Guid.Parse(Value);
    }
}
