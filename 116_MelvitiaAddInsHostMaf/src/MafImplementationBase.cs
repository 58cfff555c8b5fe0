using Autodesk.Common.Logging;
using Melvitia.AddIns.Host.Maf.Currency;
using Melvitia.AddIns.Host.Maf.Utilities;
using System;
using System.AddIn.Hosting;
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;

using static Autodesk.Common.Windows.Win32.WindowsConstants;

namespace Melvitia.AddIns.Host.Maf
{
    /// <summary>
    /// Base for host-side wrappers that route every add-in call through one retry and repair path.
    /// </summary>
    internal abstract class MafImplementationBase<TMafInterface>
    {
        protected MafImplementationBase(MafInstance<TMafInterface> mafInstance, ILogger logger)
        {
            Autodesk.Extensions.Check.IsNotNull(mafInstance, nameof(mafInstance));

            this.MafInstance = mafInstance;
            this.Logger = logger;
            this.IsShutdown = false;
        }

        protected MafInstance<TMafInterface> MafInstance { get; }

        protected ILogger Logger { get; }

        public bool IsShutdown { get; internal set; }

        /// <summary>
        /// The action is wrapped as a Func so that void calls share the same shutdown check and
        /// retry logic.
        /// </summary>
        protected void WrapMafCall(Action a, [CallerMemberName] string callerMemberName = "")
        {
            Func<bool> b = () =>
            {
                a();
                return true;
            };

            WrapMafCall(b, callerMemberName);
        }

        protected T WrapMafCall<T>(Func<T> f, [CallerMemberName] string callerMemberName = "")
        {
            // After shutdown any call is a caller error; the exception names the calling member.
            if (this.IsShutdown)
            {
                throw new InvalidOperationException($"Unexpected call to {callerMemberName}" +
                    " when MafInstance is already Shutdown");
            }
            // This runs before every call so that an add-in can bring its dialogs to the
            // foreground.
            AllowForegroundStealing();

            // After a RemotingException the add-in process is repaired and the call is retried
            // once.
            return RetryableCall(f, this.Repair);
        }

        private T RetryableCall<T>(Func<T> action, Action repairAction)
        {
            return RetryableCalls.RetryableCall(
                logger: this.Logger,
                action: action,
                repairAction: repairAction,
                generateRemotingExceptionMessage: null,
                generateFinalException: this.GenerateFinalException);
        }

        protected abstract Exception GenerateFinalException(Exception ex);

        /// <summary>
        /// The process is read before taking the lock so that a thread arriving late can tell
        /// another thread has already replaced it.
        /// </summary>
        private void Repair()
        {
            AddInProcess proc = this.MafInstance.Process;

            if (this.IsShutdown)
            {
                return;
            }

            lock (this.MafInstance)
            {
                if (!ReferenceEquals(proc, this.MafInstance.Process))
                {
                    // Two threads have tried to repair at the same time. The second thread can just
                    // return as the first one has repaired the connector
                    return;
                }

                // Shutting down the old process may fail if it is already dead; this is only
                // logged, so the repair still goes ahead.
                CatchAllExceptionsAndLogWarning(
                    () => this.MafInstance.Process.Shutdown(),
                    "Error attempting to shutdown the AddInProcess.");

                this.MafInstance.Repair();

                Logger?.Log(LogType.Warning, "{ConnectorName} was repaired", this.MafInstance.Token.Name);

                // Subclasses rebuild any state tied to the old process here, while the lock is
                // still held.
                OnMafInstanceRepaired();
            }
        }

        protected abstract void OnMafInstanceRepaired();

        /// <summary>
        /// Swallows every exception; the optional message and then the exception itself are logged
        /// as warnings.
        /// </summary>
        private void CatchAllExceptionsAndLogWarning(Action action, string warningMessage)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (warningMessage != null)
                {
                    Logger?.Log(LogType.Warning, warningMessage);
                }
                Logger?.Log(LogType.Warning, null, null, ex, ex.Message);
            }
        }

        private static void AllowForegroundStealing()
        {
            // For now, allow all processes that have windows to set the active window. This is
            //  because on one of our operations we need to show a dialog on htmlDialogLoad.Create,
            //  which will fail if onscreen is not the foreground window. The dialog provider is the
            //  one managing the dialogs and the currency providers may not have shown any dialog
            //  yet. This is a perfect match for what ASFW_ANY does.
            Autodesk.Common.Windows.Win32.NativeMethods.Windows.AllowSetForegroundWindow(SpecialProcessId.ASFW_ANY);
        }

        protected static bool IsAuthenticationErrorDataFlagSet(Exception ex)
        {
            return IsExceptionDataFlagSet(ex.Data, "AuthenticationError");
        }

        protected static bool IsUserCancelledDataFlagSet(Exception ex)
        {
            return IsExceptionDataFlagSet(ex.Data, "UserCancelled");
        }

        /// <summary>
        /// A missing key means false. A bool value is used as it is; any other value goes through
        /// Convert.ToBoolean with the invariant culture, which may throw for values it cannot
        /// convert.
        /// </summary>
        private static bool IsExceptionDataFlagSet(IDictionary data, string key)
        {
            if (!data.Contains(key))
            {
                return false;
            }

            object value = data[key];
            if (value is bool)
            {
                return (bool)value;
            }
            else
            {
                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
