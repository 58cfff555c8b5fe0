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
    public sealed partial class BoolCfg : IBoolCfg
    {
        public BoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue) : this()
        {
            if (options != null) Options.Add(options);
            Value = value;
            ReadOnly = readOnly;
            DefaultValue = defaultValue;
        }

        IEnumerable<bool> IBoolCfg.Options => Options;

        public bool Default => DefaultValue;
    }
}
