// Stand-in for the crash error reporting (CER) library: hooks the process's unhandled exception
// events to CerUtils, which writes the reports to Trace.
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace Melvitia.Cer
{
    public static class CerInitialization
    {
        /// <summary>Sets the callback that ends the application after a fatal report.</summary>
        public static void InitializeCerForCurrentProcess(bool silent, Action terminateApplication)
        {
            CerUtils.Instance.TerminateApplication = terminateApplication;
        }

        /// <summary>Hooks the add-in process's unhandled exceptions; the appSetting works as in <see cref="TestCerIfTurnedOnInAppConfig"/>.</summary>
        public static void InitializeCerForCurrentAddinProcess(string testAppSettingName)
        {
            RegisterCurrentDomainUnhandledExceptionHandler();
            RegisterUnobservedTaskExceptionHandler();
            TestCerIfTurnedOnInAppConfig(testAppSettingName);
        }

        public static void RegisterCurrentDomainUnhandledExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                CerUtils.Instance.UnhandledException(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)), e.IsTerminating);
        }

        public static void RegisterUnobservedTaskExceptionHandler()
        {
            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                CerUtils.Instance.UnhandledException(e.Exception, false);
                e.SetObserved();
            };
        }

        /// <summary>
        /// With the appSetting set to "Report", a test exception is reported (the process keeps running).
        /// </summary>
        public static void TestCerIfTurnedOnInAppConfig(string appSettingKey)
        {
            if (string.Equals(ConfigurationManager.AppSettings[appSettingKey], "Report", StringComparison.OrdinalIgnoreCase))
            {
                CerUtils.Instance.UnhandledException(new InvalidOperationException(appSettingKey), false);
            }
        }
    }
}
