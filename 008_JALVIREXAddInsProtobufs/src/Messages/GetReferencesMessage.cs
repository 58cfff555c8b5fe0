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
    public sealed partial class GetReferencesMessage
    {
        public GetReferencesMessage(SourceFile file, IDictionary<string, string> properties) : this()
        {
            File = file;
            if (properties != null) Properties.Add(properties);
        }
    }
}
