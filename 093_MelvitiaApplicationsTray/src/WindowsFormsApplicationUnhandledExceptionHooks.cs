/*
 * Routes unhandled exceptions from WinForms threads, a WPF dispatcher, the AppDomain and
 * unobserved tasks into the single OnUnhandledException event.
 * SetupExceptionHandlingForApplication covers one thread plus the process-wide sources, and
 * SetupExceptionHandlingForThread covers a further UI thread on its own. A dispatcher
 * Win32Exception with the quota error code is the one special case. It shows a dialog that lets
 * the user continue or exit, and it does not raise the event.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

using Autodesk.Common.Logging;

using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray
{
	internal class WindowsFormsApplicationUnhandledExceptionHooks : IUnhandledExceptionHooks
	{
		private readonly ILogger _logger;
		private readonly IMessageBox _messageBox;
		private readonly IEnvironment _environment;
		private readonly IApplicationEventsInvoker _applicationEventsInvoker;

		/// <summary>
		/// The Win32 native error code ERROR_NOT_ENOUGH_QUOTA, compared against
		/// Win32Exception.NativeErrorCode.
		/// </summary>
		private const int ErrorNotEnoughQuota = 1816;

		public WindowsFormsApplicationUnhandledExceptionHooks(ILogger logger,
															  IMessageBox messageBox,
															  IEnvironment environment,
															  IApplicationEventsInvoker applicationEventsInvoker)
		{
			_logger = logger;
			_messageBox = messageBox;
			_environment = environment;
			_applicationEventsInvoker = applicationEventsInvoker;
		}

		public event EventHandler<IUnhandledExceptionHooks.UnhandledExceptionEventArgs> OnUnhandledException;

		public void SetupExceptionHandlingForApplication(Dispatcher dispatcher)
		{
			SetupExceptionHandlingForThread(dispatcher);

			// These sources are process-wide, and each call adds another subscription, so a second
			// call would raise OnUnhandledException twice for one exception.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
		}

		public void SetupExceptionHandlingForThread(Dispatcher dispatcher)
		{
			System.Windows.Forms.Application.ThreadException += Application_ThreadException;
			// CatchException sends UI-thread exceptions to ThreadException instead of ending the
			// process; WinForms throws InvalidOperationException if controls already exist on the
			// thread.
			System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

			dispatcher.UnhandledException += CurrentDispatcher_UnhandledException;
		}

		private void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			var ex = e.Exception;

			// Quota exhaustion is marked Handled so the dispatcher keeps running, and subscribers
			// are not notified.
			if (ex is Win32Exception win32Exception && win32Exception.NativeErrorCode == ErrorNotEnoughQuota)
			{
				HandleMessageQueueOverflow(win32Exception);
				e.Handled = true;
				return;
			}

			// Every other exception stays unhandled for the dispatcher, so its default processing
			// follows after subscribers have been told.
			e.Handled = false;
			InvokeOnUnhandledException(ex);
		}

		internal void HandleMessageQueueOverflow(Win32Exception ex)
		{
			_logger.Log(LogType.Error, "Windows message queue overflow (ERROR_NOT_ENOUGH_QUOTA). " +
									   "The UI dispatch queue exceeded its 10,000-message limit. Exception: {Exception}",
									   ex);

			var result = _messageBox.Show(
				string.Format(CultureInfo.CurrentCulture, Properties.Resources.UnhandledExceptionDialogBody, ex.Message),
				Properties.Resources.UnhandledExceptionDialogTitle,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Hand);

			// Yes hands the exception to the continuable path; any other result, such as No or
			// closing the dialog, exits with code 1.
			if (result == DialogResult.Yes)
			{
				_applicationEventsInvoker.InvokeUnhandledContinuableException(ex);
				return;
			}

			_environment.Exit(1);
		}

		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			var ex = e.Exception;
			InvokeOnUnhandledException(ex);
		}

		private void TaskScheduler_UnobservedTaskException(object sender,
														   UnobservedTaskExceptionEventArgs e)
		{
			var ex = e.Exception;
			InvokeOnUnhandledException(ex);
		}

		[HandleProcessCorruptedStateExceptions]
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject is typed as object and may not be an Exception; such objects are not
			// reported.
			if (e.ExceptionObject is Exception ex)
			{
				InvokeOnUnhandledException(ex);
			}
		}

		private void InvokeOnUnhandledException(Exception ex)
		{
			var eventArgs = new IUnhandledExceptionHooks.UnhandledExceptionEventArgs(ex);
			// With no subscribers, the exception is dropped here.
			OnUnhandledException?.Invoke(this, eventArgs);
		}
	}
}
