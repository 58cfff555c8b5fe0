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
    public sealed partial class ProviderPropertyResult : IProviderPropertyResult
    {
        public ProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status, string statusMessage) : this()
        {
            Name = name ?? string.Empty;
            Value = value ?? string.Empty;
            IsGlobal = isGlobal;
            if (status.HasValue) StatusValue = (int)status.Value;
            StatusMessage = statusMessage ?? string.Empty;
        }

        public TraceEventType? Status => HasStatusValue ? (TraceEventType?)StatusValue : null;
    }
}
