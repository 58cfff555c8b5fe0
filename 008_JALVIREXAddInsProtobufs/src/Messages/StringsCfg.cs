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
    public sealed partial class StringsCfg : IStringsCfg
    {
        public StringsCfg(IEnumerable<string> value, bool readOnly, IEnumerable<string> defaultValue) : this()
        {
            if (value != null) Values.Add(value);
            ReadOnly = readOnly;
            if (defaultValue != null) DefaultValues.Add(defaultValue);
        }

        public IEnumerable<string> Value => Values;

        public IEnumerable<string> Default => DefaultValues;
    }
}
