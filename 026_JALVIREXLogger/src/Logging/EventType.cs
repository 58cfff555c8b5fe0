using System.Diagnostics;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// Kind of a logged message; it wraps a TraceEventType, into which it converts back by value.
    /// </summary>
    public struct EventType
    {
        public static readonly EventType Critical = new EventType(TraceEventType.Critical);
        public static readonly EventType Error = new EventType(TraceEventType.Error);
        public static readonly EventType Warning = new EventType(TraceEventType.Warning);
        public static readonly EventType Information = new EventType(TraceEventType.Information);
        public static readonly EventType Verbose = new EventType(TraceEventType.Verbose);

        public EventType(TraceEventType traceEventType)
        {
            TraceEventType = traceEventType;
        }

        public TraceEventType TraceEventType { get; }

        public static implicit operator EventType(TraceEventType traceEventType) => new EventType(traceEventType);

        public static explicit operator TraceEventType(EventType eventType) => eventType.TraceEventType;

        public override string ToString() => TraceEventType.ToString();
    }
}
