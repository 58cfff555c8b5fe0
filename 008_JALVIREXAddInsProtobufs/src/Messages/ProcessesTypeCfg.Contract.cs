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
    public sealed partial class ProcessesTypeCfg
    {
        public ProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType defaultValue) : this()
        {
            if (options != null) Options.Add(options.Select(o => (int)o));
            Value = (int)value;
            ReadOnly = readOnly;
            DefaultValue = (int)defaultValue;
        }

        ProcessesType IProcessesTypeCfg.Default => (ProcessesType)DefaultValue;
    }
}
