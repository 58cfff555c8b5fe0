using System;
using System.Threading;
using System.Windows.Forms;

using Melvitia.Cer;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Common.Utilities.Exceptions;

namespace Melvitia.Applications.AppHandler.Common
{
    /// <summary>
    /// Helper class for initializing, hooking up and shutting down CER.
    /// </summary>
    public static class CerHelper
    {
        #region Public

        /// <summary>
        /// Initialize CER for current process context,
        /// register Application.ThreadException and UnhandledException.
        /// </summary>
        /// <remarks>
        /// Calls TestCerIfAppropriate() at the end,
        /// since that can trigger events in here that need exception handling.
        /// </remarks>
        public static void InitializeCer()
        {
            // Passing TerminateApplication lets CER end the process after a fatal report.
            CerInitialization.InitializeCerForCurrentProcess(false, TerminateApplication);

            CerInitialization.RegisterCurrentDomainUnhandledExceptionHandler();
            CerInitialization.RegisterUnobservedTaskExceptionHandler();

            Application.ThreadException += Application_ThreadException;
            // CatchException routes UI-thread exceptions to the ThreadException handler instead of
            // ending the process immediately.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Runs last, because a test exception it raises needs the handlers registered above.
            TestCerIfAppropriate();
        }

        /// <summary>
        /// If named app setting has been provided, report an exception that CER will catch.
        /// </summary>
        /// <param name="appSettingKey">
        /// Optional custom key for triggering a test failure.
        /// </param>
        public static void TestCerIfAppropriate(string appSettingKey = "CER.TestException")
        {
            CerInitialization.TestCerIfTurnedOnInAppConfig(appSettingKey);

            var testExceptionTrigger = ExeConfigurationManager.GetAppSetting(appSettingKey);
            if (string.IsNullOrEmpty(testExceptionTrigger))
                return; // test not activated

            // Only the value ApplicationThreadException triggers the form-based test here; other
            // non-empty values do nothing in this method.
            if (testExceptionTrigger == "ApplicationThreadException")
                TestCer_ApplicationThreadException();
        }

        /// <summary>
        /// Ensure that CER health monitoring is shut down.
        /// Intended to be invoked from outside.
        /// </summary>
        public static void OnExit()
        {
            CerUtils.Instance.OnExit();
        }
        #endregion // Public

        #region Private
        /// <summary>
        /// Report ThreadException to CER.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            var ex = e.Exception;
            ReportException(ex);
        }

        static void ReportException(Exception ex)
        {
            // Reports the first source exception so wrappers do not hide the real cause.
            ex = ex.GetFirstSourceException();
            CerUtils.Instance.UnhandledException(ex, true);
        }

        static void TestCer_ThrowTestException()
        {
            throw new InvalidOperationException("CER.TestException");
        }

        static void TestCer_ApplicationThreadException()
        {
            var form = new Form();
            form.Load += (s, e) =>
            {
                TestCer_ThrowTestException();
            };
            // Show raises Load synchronously, so the thrown exception reaches the ThreadException
            // handler registered earlier.
            form.Show(); // cause Load event, and thrown exception within that handler
        }

        /// <summary>
        /// Force immediate exit of the application.
        /// </summary>
        static void TerminateApplication()
        {
            // Application.MessageLoop On indicates a running Application
            if (Application.MessageLoop)
                Application.Exit();
            else
                Environment.Exit(1);
        }
        #endregion // Private
    }
}
