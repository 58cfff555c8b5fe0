using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.DM.Wip.Operations;

namespace Autodesk.DM.Wip
{
    /// <summary>
    /// Where service calls are reported. One log action is set for the process with
    /// <see cref="Initialize"/>; until then (or with a null action) calls are not reported.
    /// </summary>
    public class Logger
    {
        private static readonly object Gate = new object();
        private static Action<string, ServiceNames?, TraceEventType, IDictionary<string, string>>? _logAction;
        private static ServiceNames? _forcedFailure;
        private static string _environment = "";

        /// <param name="logAction">Gets the operation, the service, the event and the call's properties.</param>
        /// <param name="forceServiceFailures">Calls to this service fail without being made.</param>
        /// <param name="environment">Added to every report as "Environment".</param>
        public static void Initialize(Action<string, ServiceNames?, TraceEventType, IDictionary<string, string>>? logAction, ServiceNames? forceServiceFailures, string environment)
        {
            lock (Gate)
            {
                _logAction = logAction;
                _forcedFailure = forceServiceFailures;
                _environment = environment ?? "";
            }
        }

        internal static bool IsForcedToFail(ServiceNames service)
        {
            lock (Gate)
            {
                return _forcedFailure == service;
            }
        }

        public void Log(string operation, ServiceNames? service, TraceEventType eventType, IDictionary<string, string> properties)
        {
            Action<string, ServiceNames?, TraceEventType, IDictionary<string, string>>? action;
            lock (Gate)
            {
                action = _logAction;
                properties["Environment"] = _environment;
            }
            action?.Invoke(operation, service, eventType, properties);
        }
    }
}
