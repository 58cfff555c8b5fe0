// Stand-in for the EaseFilter filter driver SDK's EventMessage: error lines go to Trace.
using System.Diagnostics;

namespace EaseFilter.FilterControl
{
    public static class EventMessage
    {
        public static void LogErrorMessage(string message)
        {
            Trace.TraceError(message);
        }
    }
}
