/*
 * Routes unhandled exceptions to the Cer crash utilities, giving them TerminateApplication as the
 * shutdown callback and telling them when the application exits.
 */
using System;
using System.Windows.Forms;

#nullable enable

namespace Melvitia.Applications.Tray
{
    internal sealed class CerUnhandledExceptionHandler : IUnhandledExceptionHandler
    {
        public CerUnhandledExceptionHandler()
        {
            Cer.CerInitialization.InitializeCerForCurrentProcess(false, TerminateApplication);
            Application.ApplicationExit += (s, a) => Cer.CerUtils.Instance.OnExit();
        }

        public void OnUnhandledException(Exception e, bool terminateApp) => Cer.CerUtils.Instance.UnhandledException(e, terminateApp);

        private static void TerminateApplication()
        {
            // Application.Exit only ends a running message loop; without one the process is ended
            // directly with exit code 1.
            if (Application.MessageLoop)
            {
                Application.Exit();
            }
            else
            {
                Environment.Exit(1);
            }
        }
    }
}
