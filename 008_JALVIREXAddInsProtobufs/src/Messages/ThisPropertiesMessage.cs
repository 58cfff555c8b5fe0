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
    public sealed partial class ThisPropertiesMessage
    {
        public ThisPropertiesMessage(IEnumerable<ProviderProperty> properties, IEnumerable<string> values) : this()
        {
            if (properties != null) Properties.Add(properties);
            if (values != null) Values.Add(values);
        }
    }
}
