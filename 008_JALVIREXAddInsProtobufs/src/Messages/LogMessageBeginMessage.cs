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
    public sealed partial class LogMessageBeginMessage
    {
        public LogMessageBeginMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId,
            DateTime? startTimeUtc, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber) : this()
        {
            Category = category ?? string.Empty;
            SubCategory = subCategory ?? string.Empty;
            Message = message ?? string.Empty;
            EventType = (int)eventType;
            PriorityId = priorityId;
            var ticks = LogFields.Ticks(startTimeUtc);
            if (ticks.HasValue) StartTimeUtcTicks = ticks.Value;
            LogFields.Put(Properties, properties);
            AllowChildMessages = allowChildMessages;
            MemberName = memberName ?? string.Empty;
            SourceFilePath = sourceFilePath ?? string.Empty;
            SourceLineNumber = sourceLineNumber;
        }

        public void Deconstruct(out string category, out string subCategory, out string message, out TraceEventType eventType, out int priorityId,
            out DateTime? startTimeUtc, out IDictionary<string, object> properties, out bool allowChildMessages, out string memberName,
            out string sourceFilePath, out int sourceLineNumber)
        {
            category = Category;
            subCategory = SubCategory;
            message = Message;
            eventType = (TraceEventType)EventType;
            priorityId = PriorityId;
            startTimeUtc = LogFields.Time(HasStartTimeUtcTicks, StartTimeUtcTicks);
            properties = LogFields.Get(Properties);
            allowChildMessages = AllowChildMessages;
            memberName = MemberName;
            sourceFilePath = SourceFilePath;
            sourceLineNumber = SourceLineNumber;
        }
    }
}
