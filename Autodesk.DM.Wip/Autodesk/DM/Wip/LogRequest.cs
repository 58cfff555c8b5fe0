using System.Diagnostics;

namespace Autodesk.DM.Wip
{
    /// <summary>
    /// What a call wrapped by <see cref="ServiceCallWrapper"/> tells the log about itself.
    /// </summary>
    public class LogRequest
    {
        private readonly Stopwatch _watch;

        internal LogRequest(Stopwatch watch)
        {
            _watch = watch;
        }

        public string? OutputPayload { get; set; }

        public string? ErrorMessage { get; set; }

        /// <summary>Milliseconds from the start until the call said it had finished its remote part.</summary>
        public long? CompletedAfterMs { get; private set; }

        /// <summary>Marks that the remote part of the call has finished; what follows is local work.</summary>
        public void TryingComplete()
        {
            CompletedAfterMs = _watch.ElapsedMilliseconds;
        }
    }
}
