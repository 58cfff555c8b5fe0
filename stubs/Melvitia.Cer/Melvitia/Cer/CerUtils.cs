// Stand-in for the crash error reporting (CER) library: a report is written to Trace; the process
// is ended through the callback given at initialisation when the caller asks for it.
using System;
using System.Diagnostics;

namespace Melvitia.Cer
{
    public sealed class CerUtils
    {
        public static CerUtils Instance { get; } = new CerUtils();

        internal Action? TerminateApplication { get; set; }

        internal bool IsShutDown { get; private set; }

        /// <summary>Reports the exception; ends the application afterwards when terminateApp is set.</summary>
        public void UnhandledException(Exception exception, bool terminateApp)
        {
            if (!IsShutDown)
            {
                Trace.TraceError("CER report: {0}", exception);
            }

            if (terminateApp)
            {
                TerminateApplication?.Invoke();
            }
        }

        /// <summary>Stops reporting; later exceptions are no longer reported.</summary>
        public void OnExit()
        {
            IsShutDown = true;
            Trace.Flush();
        }
    }
}
