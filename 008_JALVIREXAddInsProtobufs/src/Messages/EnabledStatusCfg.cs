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
    public sealed partial class EnabledStatusCfg : IEnabledStatusCfg
    {
        public EnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus defaultValue) : this()
        {
            if (options != null) OptionsValues.Add(options.Select(o => (int)o));
            ValueValue = (int)value;
            ReadOnly = readOnly;
            DefaultValueValue = (int)defaultValue;
        }

        public IEnumerable<EnabledStatus> Options => OptionsValues.Select(o => (EnabledStatus)o).ToList();

        public EnabledStatus Value => (EnabledStatus)ValueValue;

        public EnabledStatus Default => (EnabledStatus)DefaultValueValue;
    }
}
