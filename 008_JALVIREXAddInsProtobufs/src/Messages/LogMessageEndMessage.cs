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
    public sealed partial class LogMessageEndMessage
    {
        public LogMessageEndMessage(System.Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties) : this()
        {
            Id = id.ToString();
            Message = message ?? string.Empty;
            if (eventType.HasValue) EventType = (int)eventType.Value;
            var ticks = LogFields.Ticks(endTimeUtc);
            if (ticks.HasValue) EndTimeUtcTicks = ticks.Value;
            LogFields.Put(Properties, properties);
        }

        public void Deconstruct(out System.Guid id, out string message, out TraceEventType? eventType, out DateTime? endTimeUtc, out IDictionary<string, object> properties)
        {
            id = System.Guid.Parse(Id);
            message = Message;
            eventType = HasEventType ? (TraceEventType?)EventType : null;
            endTimeUtc = LogFields.Time(HasEndTimeUtcTicks, EndTimeUtcTicks);
            properties = LogFields.Get(Properties);
        }
    }
}
