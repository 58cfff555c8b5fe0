/*
 * Drives the Windows Restart Manager (rstrtmgr) through P/Invoke to find which processes hold
 * given files, and to shut down and optionally restart a chosen set of processes. Public entry
 * points pick the processes, either Explorer instances or holders of a file path, and funnel into
 * the private Restart. Restart registers them in a session, lists them, calls RmShutdown under a
 * fallback kill timer, runs an optional caller action with retries, then calls RmRestart when
 * asked. Each session opened with RmStartSession is closed in a finally block with RmEndSession.
 * Failures become Win32Exception objects that are either thrown or handed back through an out
 * parameter, depending on throwOnError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using static System.FormattableString;

namespace callback.ShellBoost.Core.Utilities
{
	public sealed partial class RestartManager
	{
		private const int RmRebootReasonNone = 0;
		private const int RmForceShutdown = 1;

		/// <summary>
		/// Win32 error codes compared against Restart Manager return values; ERROR_MORE_DATA tells
		/// the first RmGetList call that a larger array is needed.
		/// </summary>
		private const int ERROR_MORE_DATA = 0x000000EA;
		private const int ERROR_FAIL_NOACTION_REBOOT = 0x0000015E;
		private const int ERROR_FAIL_SHUTDOWN = 0x0000015F;
		private const int ERROR_SEM_TIMEOUT = 0x00000079;
		private const int ERROR_CANCELLED = 0x000004C7;

		/// <summary>
		/// Name lengths in characters without the terminator; RM_PROCESS_INFO adds one to each for
		/// its fixed-size string buffers.
		/// </summary>
		private const int CCH_RM_MAX_APP_NAME = 255;
		private const int CCH_RM_MAX_SVC_NAME = 63;

		[DllImport("user32")]
		private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

		private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr extraData);

		/// <summary>
		/// The session key buffer receives the key Restart Manager generates; each call site passes
		/// a 256-character buffer.
		/// </summary>
		[DllImport("rstrtmgr", CharSet = CharSet.Unicode)]
		private static extern int RmStartSession(
			out int pSessionHandle,
			int dwSessionFlags,
			StringBuilder strSessionKey);

		[DllImport("rstrtmgr")]
		private static extern int RmEndSession(int pSessionHandle);

		[DllImport("rstrtmgr", CharSet = CharSet.Unicode)]
		private static extern int RmRegisterResources(
			int pSessionHandle,
			int nFiles,
			string[] rgsFilenames,
			int nApplications,
			[In] RM_UNIQUE_PROCESS[] rgApplications,
			int nServices,
			string[] rgsServiceNames);

		/// <summary>
		/// Called twice per session: once with a null array to learn the needed count, then with an
		/// array of that size.
		/// </summary>
		[DllImport("rstrtmgr")]
		private static extern int RmGetList(
			int dwSessionHandle,
			out int pnProcInfoNeeded,
			ref int pnProcInfo,
			[In, Out] RM_PROCESS_INFO[] rgAffectedApps,
			ref int lpdwRebootReasons);

		[DllImport("rstrtmgr")]
		private static extern int RmShutdown(
			int dwSessionHandle,
			int lActionFlags,
			StatusHandler fnStatus);

		[DllImport("rstrtmgr")]
		private static extern int RmRestart(
			int dwSessionHandle,
			int dwRestartFlags,
			StatusHandler fnStatus);

		/// <summary>
		/// Defines a <see cref="RestartManager"/>.
		/// </summary>
		public RestartManager()
		{
			KillTimeout = DefaultKillTimeout;
			RetryCount = DefaultRetryCount;
			RetryTimeout = DefaultRetryTimeout;
		}

		/// <summary>
		/// Gets or sets the kill timeout.
		/// </summary>
		public int KillTimeout { get; set; }

		/// <summary>
		/// Gets or sets the retry count.
		/// </summary>
		public int RetryCount { get; set; }

		/// <summary>
		/// Gets or sets the retry timeout.
		/// </summary>
		public int RetryTimeout { get; set; }

		/// <summary>
		/// Gets or sets the logger.
		/// </summary>
		public ILogger Logger { get; set; }

		/// <summary>
		/// CallerMemberName fills methodName with the calling member's name, so log lines are
		/// tagged without passing it; nothing is logged when Logger is null.
		/// </summary>
		private void LogInfo(object value, [CallerMemberName] string methodName = null) => Log(TraceLevel.Info, value, methodName);

		private void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
		{
			Logger?.Log(level, value, methodName);
		}

		public void ShutdownExplorerProcesses(ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			ShutdownExplorerProcesses(stoppedAction, throwOnError, out Exception error);
		}

		public void ShutdownExplorerProcesses(ContextCallback stoppedAction, bool throwOnError, out Exception error)
		{
			var processes = Process.GetProcessesByName("explorer").Where(p => IsExplorer(p)).ToArray();
			Restart(processes, stoppedAction, restart: false, throwOnError: throwOnError, error: out error);
			// The count is logged only after Restart returns, so with throwOnError set a failure
			// throws before this line is reached.
			LogInfo("Found " + processes.Length + " process(es).");
		}

		public void RestartExplorerProcesses(ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			RestartExplorerProcesses(stoppedAction, throwOnError, out Exception error);
		}

		public void RestartExplorerProcesses(ContextCallback stoppedAction, bool throwOnError, out Exception error)
		{
			var processes = Process.GetProcessesByName("explorer").Where(p => IsExplorer(p)).ToArray();
			Restart(processes, stoppedAction, restart: true, throwOnError: throwOnError, error: out error);
			LogInfo("Found " + processes.Length + " process(es).");
		}

		public void ShutdownProcessesLockingFile(string path, ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			ShutdownProcessesLockingFile(path, stoppedAction, throwOnError, out Exception error);
		}

		public void ShutdownProcessesLockingFile(string path, ContextCallback stoppedAction, bool throwOnError, out Exception error)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			LogInfo("Restart Manager searching for processes locking '" + path + "'...");

			var processes = GetLockingProcesses(path, false, throwOnError, out error);

			// Any lookup error, including a process that could not be opened, stops here before
			// anything is shut down.
			if (error != null)
				return;

			Restart(processes, stoppedAction, restart: false, throwOnError: throwOnError, error: out error);

			LogInfo("Restart Manager Found " + processes.Count + " process(es).");
		}

		public void RestartProcessesLockingFile(string path, ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			RestartProcessesLockingFile(path, stoppedAction, throwOnError, out Exception error);
		}

		public void RestartProcessesLockingFile(string path, ContextCallback stoppedAction, bool throwOnError, out Exception error)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			LogInfo("Restart Manager searching for processes locking '" + path + "'...");
			var processes = GetLockingProcesses(path, false, throwOnError, out error);

			if (error != null)
				return;

			Restart(processes, stoppedAction, restart: true, throwOnError: throwOnError, error: out error);

			LogInfo("Restart Manager Found " + processes.Count + " process(es).");
		}

		public void RestartExplorerProcessesLockingFile(string path, ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			RestartExplorerProcessesLockingFile(path, stoppedAction, throwOnError, out Exception error);
		}

		public void RestartExplorerProcessesLockingFile(string path, ContextCallback stoppedAction, bool throwOnError, out Exception error)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			var processes = GetLockingProcesses(path, false, throwOnError, out error);

			if (error != null)
				return;

			// The locking set is narrowed to processes whose main module is explorer.exe in the
			// Windows directory, so other holders of the file are left running.
			var explorerProcesses = processes.Where(p => IsExplorer(p)).ToArray();
			Restart(explorerProcesses, stoppedAction, restart: true, throwOnError: throwOnError, error: out error);
			LogInfo("Found " + explorerProcesses.Length + " explorer process(es).");
		}

		public void ShutdownExplorerProcessesLockingFile(string path, ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			ShutdownExplorerProcessesLockingFile(path, stoppedAction, throwOnError, out Exception error);
		}

		public void ShutdownExplorerProcessesLockingFile(string path, ContextCallback stoppedAction, bool throwOnError, out Exception error)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			var processes = GetLockingProcesses(path, false, throwOnError, out error);

			if (error != null)
				return;

			var explorerProcesses = processes.Where(p => IsExplorer(p)).ToArray();
			Restart(explorerProcesses, stoppedAction, restart: false, throwOnError: throwOnError, error: out error);
			LogInfo("Found " + explorerProcesses.Length + " explorer process(es).");
		}

		/// <summary>
		/// Returns false for null, for processes whose module cannot be read (Win32Exception) and
		/// for processes that have exited or have no associated process
		/// (InvalidOperationException).
		/// </summary>
		public static bool IsExplorer(Process process)
		{
			if (process == null)
				return false;

			string explorerPath = Path.Combine(Environment.GetEnvironmentVariable("windir"), "explorer.exe");

			try
			{
				return process.MainModule.FileName.EqualsIgnoreCase(explorerPath);
			}
			catch (Win32Exception)
			{
				return false;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		public static IReadOnlyList<Process> GetLockingProcesses(string filePath)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));

			var restartManager = new RestartManager();
			return restartManager.GetLockingProcesses(filePath, false);
		}

		public IReadOnlyList<Process> GetLockingProcesses(string filePath, bool onlyRestartable = false)
		{
			// Errors are neither thrown nor returned here; a failure shows up only as an empty or
			// partial list.
			return GetLockingProcesses(filePath, onlyRestartable, false, out var _);
		}

		public IReadOnlyList<Process> GetLockingProcesses(string filePath, bool onlyRestartable, bool throwOnError, out Exception error)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));

			return GetLockingProcesses(new string[] { filePath }, onlyRestartable, throwOnError: throwOnError, error: out error);
		}

		/// <summary>
		/// Any Restart Manager failure is swallowed and yields an empty list, so this reports false
		/// rather than throwing when the lock cannot be determined.
		/// </summary>
		public static bool IsFileLocked(string filePath)
		{
			var restartManager = new RestartManager();
			return restartManager.GetLockingProcesses(filePath, false, false, out var _).Any();
		}

		public IReadOnlyList<Process> GetLockingProcesses(IEnumerable<string> filePaths, bool onlyRestartable = false, bool throwOnError = true)
		{
			return GetLockingProcesses(filePaths, onlyRestartable, throwOnError, out var _);
		}

		/// <summary>
		/// Registers every path as a file resource in a fresh session and maps the reported entries
		/// back to live Process objects. With onlyRestartable set, entries that Restart Manager
		/// marks as not restartable are skipped.
		/// </summary>
		public IReadOnlyList<Process> GetLockingProcesses(IEnumerable<string> filePaths, bool onlyRestartable, bool throwOnError, out Exception error)
		{
			if (filePaths == null)
				throw new ArgumentNullException(nameof(filePaths));

			var processes = new List<Process>();

			var filePathList = new List<string>(filePaths);

			int hr = RmStartSession(out int handle, 0, new StringBuilder(256));

			if (hr != 0)
			{
				Log(TraceLevel.Error, "RmStartSession failed hr: " + hr, nameof(GetLockingProcesses));
				error = new Win32Exception(hr);
				if (throwOnError)
					throw error;
				return processes;
			}

			try
			{
				hr = RmRegisterResources(handle, filePathList.Count, filePathList.ToArray(), 0, null, 0, null);

				if (hr != 0)
				{
					Log(TraceLevel.Error, "RmRegisterResources failed hr: " + hr, nameof(GetLockingProcesses));
					error = new Win32Exception(hr);
					if (throwOnError)
						throw error;
					return processes;
				}

				int rebootNeeded = RmRebootReasonNone;
				int arrayLength = 0;

				// With a zero-length null array, a return of 0 means nothing holds the files and
				// an empty list is returned; ERROR_MORE_DATA means actualLength now holds the
				// number of entries.
				hr = RmGetList(handle, out int actualLength, ref arrayLength, null, ref rebootNeeded);

				if (hr == 0)
				{
					error = null;
					return processes;
				}

				if (hr != ERROR_MORE_DATA)
				{
					Log(TraceLevel.Error, "RmGetList1 failed hr: " + hr, nameof(GetLockingProcesses));
					error = new Win32Exception(hr);
					if (throwOnError)
						throw error;
					return processes;
				}


				// Sized from the first call's count; the second call must then return 0 or it is
				// treated as a failure.
				var processList = new RM_PROCESS_INFO[actualLength];

				arrayLength = processList.Length;

				hr = RmGetList(handle, out actualLength, ref arrayLength, processList, ref rebootNeeded);

				if (hr != 0)
				{
					Log(TraceLevel.Error, "RmGetList2 failed hr: " + hr, nameof(GetLockingProcesses));
					error = new Win32Exception(hr);
					if (throwOnError)
						throw error;
					return processes;
				}

				// arrayLength was updated by the second call to the number of entries actually
				// filled, and the loop uses it as its bound.
				for (int i = 0; i < arrayLength; i++)
				{
					try
					{
						if (processList[i].bRestartable || !onlyRestartable)
						{
							// GetProcessById throws ArgumentException when the process has already
							// exited. The catch below then returns the processes gathered so far
							// with error set, and does not throw even when throwOnError is true.
							var p = Process.GetProcessById(processList[i].Process.dwProcessId);

							if (p != null)
							{
								processes.Add(p);
							}
						}
					}
					catch (Exception ex)
					{
						error = ex;
						Log(TraceLevel.Error, "GetProcessById failed: " + ex, nameof(GetLockingProcesses));
						return processes;
					}
				}

				error = null;
				return processes;
			}
			finally
			{
				// Runs on every path after a successful RmStartSession, including the early
				// returns and thrown errors above.
				RmEndSession(handle);
			}
		}

		public void Restart(IEnumerable<Process> processes, ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			Restart(processes, stoppedAction, throwOnError, out Exception error);
		}

		public void Restart(IEnumerable<Process> processes, ContextCallback stoppedAction, bool throwOnError, out Exception error)
			=> Restart(processes, stoppedAction, restart: true, throwOnError: throwOnError, error: out error);

		public void Shutdown(IEnumerable<Process> processes, ContextCallback stoppedAction = null, bool throwOnError = true)
		{
			Shutdown(processes, stoppedAction, throwOnError, out Exception error);
		}

		public void Shutdown(IEnumerable<Process> processes, ContextCallback stoppedAction, bool throwOnError, out Exception error)
			=> Restart(processes, stoppedAction, restart: false, throwOnError: throwOnError, error: out error);

		/// <summary>
		/// Shared by every shutdown and restart entry point; restart selects whether RmRestart is
		/// called after the shutdown and the optional stoppedAction.
		/// </summary>
		private void Restart(IEnumerable<Process> processes, ContextCallback stoppedAction, bool restart, bool throwOnError, out Exception error)
		{
			if (processes == null)
				throw new ArgumentNullException(nameof(processes));

			// An empty set returns at once with no error and without opening a session. The
			// sequence is enumerated again for the log, the registration loop and HardKill.
			if (processes.Count() == 0)
			{
				error = null;
				return;
			}

			LogInfo("Start session. Processes: " + processes.Count());

			int hr = RmStartSession(out int handle, 0, new StringBuilder(256));

			if (hr != 0)
			{
				Log(TraceLevel.Error, "RmStartSession failed hr: " + hr, nameof(Restart));
				error = new Win32Exception(hr);
				if (throwOnError)
					throw error;
				return;
			}

			try
			{
				var uniqueProcesses = new List<RM_UNIQUE_PROCESS>();

				foreach (Process process in processes)
				{
					var rmprocess = new RM_UNIQUE_PROCESS();
					rmprocess.dwProcessId = process.Id;

					// Restart Manager identifies a process by id and start time together. The
					// FILETIME is split into 32-bit halves, e.g. 0x01D5000012345678 gives high
					// 0x01D50000 and low 0x12345678; a low half above 0x7FFFFFFF wraps to a
					// negative int with the same bits.
					long time = process.StartTime.ToFileTime();
					rmprocess.ProcessStartTime.dwHighDateTime = (int)(time >> 32);
					rmprocess.ProcessStartTime.dwLowDateTime = (int)(time & 0xFFFFFFFF);

					uniqueProcesses.Add(rmprocess);
				}

				// Processes are registered as applications rather than files, so the later calls
				// act on these processes instead of on file holders.
				hr = RmRegisterResources(handle, 0, null, uniqueProcesses.Count, uniqueProcesses.ToArray(), 0, null);

				if (hr != 0)
				{
					Log(TraceLevel.Error, "RmRegisterResources failed hr: " + hr, nameof(Restart));
					error = new Win32Exception(hr);
					if (throwOnError)
						throw error;
					return;
				}

				int ProcInfoNeeded = 0;
				int ProcInfo = 0;
				int rebootReasons = RmRebootReasonNone;

				hr = RmGetList(handle, out ProcInfoNeeded, ref ProcInfo, null, ref rebootReasons);

				// A 0 on the sizing call means there are no entries to shut down, so the method
				// returns without error.
				if (hr == 0)
				{
					LogInfo("RmGetList unexpectedly returned 0");
					error = null;
					return;
				}

				if (hr != ERROR_MORE_DATA)
				{
					Log(TraceLevel.Error, "RmGetList1 failed hr: " + hr, nameof(Restart));
					error = new Win32Exception(hr);
					if (throwOnError)
						throw error;
					return;
				}

				var processInfo = new RM_PROCESS_INFO[ProcInfoNeeded];

				ProcInfo = processInfo.Length;

				hr = RmGetList(handle, out ProcInfoNeeded, ref ProcInfo, processInfo, ref rebootReasons);

				if (hr != 0)
				{
					Log(TraceLevel.Error, "RmGetList2 failed hr: " + hr, nameof(Restart));
					error = new Win32Exception(hr);
					if (throwOnError)
						throw error;
					return;
				}

				// ProcInfo now holds the count filled by the second call; zero entries end the
				// session with no shutdown.
				if (ProcInfo == 0)
				{
					LogInfo("RmGetList returned nothing");
					error = null;
					return;
				}

				// Logging only: each entry's fields are written out before shutdown begins.
				for (int i = 0; i < ProcInfo; i++)
				{
					LogInfo("Application Name[" + i + "]: " + processInfo[i].strAppName);
					LogInfo(" Application Type: " + processInfo[i].ApplicationType);
					LogInfo(" Status: " + processInfo[i].AppStatus);
					LogInfo(" Restartable: " + processInfo[i].bRestartable);
					LogInfo(" Service Short Name: " + processInfo[i].strServiceShortName);
					LogInfo(" TS Sessio nId: " + processInfo[i].TSSessionId);
					LogInfo(" Process Id: " + processInfo[i].Process.dwProcessId);
				}

				bool hardKill = false;

				// Registry value that is 0 when absent or not numeric; in that case the fallback
				// timer fires after DefaultKillTimeout alone.
				int waitToKillTimeout = GetWaitToKillTimeout();

				LogInfo(" Shutdown initiated. Wait To Kill Timeout: " + waitToKillTimeout + " ms.");

				Stopwatch sw = new Stopwatch();
				sw.Start();

				// Shared with the timer callback and set once RmShutdown returns, so a callback
				// firing after that does nothing. The timer fires once after waitToKillTimeout +
				// DefaultKillTimeout, e.g. 5000 + 2000 = 7000 ms, using the constant rather than
				// the KillTimeout property.
				bool finished = false;

				// Timer is necessary because explorer.exe (WatchDogTimeout 5-30 s)
				// may freeze or shutdown may start before we kill the process.
				// The Timer ensures that hard kill will be initiated.
				Timer timer = new Timer(delegate (object state) {
					if (!finished)
					{
						HardKill(processes);
					}
				}, null, waitToKillTimeout + DefaultKillTimeout, Timeout.Infinite);

				// RmForceShutdown asks Restart Manager to force applications closed; the call
				// returns when shutdown ends while the delegate logs progress percentages.
				hr = RmShutdown(handle, RmForceShutdown, (percent) => {

					LogInfo("  shutting down " + percent.ToString("D3") + " %. Elapsed: " + sw.Elapsed);

				});

				sw.Stop();
				finished = true;

				if (hr != 0)
				{
					Log(TraceLevel.Error, "RmShutdown failed hr: " + hr, nameof(Restart));

					// ERROR_FAIL_NOACTION_REBOOT - No application can be shut down, but the computer must be restarted for the shutdown to be successful.
					// ERROR_FAIL_SHUTDOWN - One or more applications will not close. A restart of the computer is recommended.
					// ERROR_SEM_TIMEOUT - Timeout while waiting for an operation to finish, for example while writing to the clipboard.

					if (!IsNonFatalError(hr))
					{
						error = new Win32Exception(hr);
						if (throwOnError)
							throw error;
						return;
					}

					// The four codes accepted by IsNonFatalError do not abort: the processes are
					// killed directly and the flow continues to the stopped action and restart.
					hardKill = true;
				}

				if (hardKill)
				{
					HardKill(processes);
				}
				else
				{
					LogInfo(" Shutdown succeeded.");
				}

				if (stoppedAction != null)
				{
					// It may throw Win32Exception because of socket timeout, etc.
					// Thus retry few times.

					int r = RetryCount;
					// Up to RetryCount attempts with RetryTimeout ms after each failure, e.g. 10 ×
					// 100 ms. If every attempt throws, the loop ends and the method goes on
					// without reporting an error; a RetryCount of 0 or less skips the action.
					while (r > 0)
					{
						try
						{
							// The session handle is passed boxed as the ContextCallback state
							// object.
							stoppedAction(handle);
							break;
						}
						catch (Exception ex)
						{
							r--;

							Log(TraceLevel.Warning, " Action failed (retries: " + r + "): " + ex.Message, nameof(Restart));
							Log(TraceLevel.Warning, " Sleep RetryTimeout: " + RetryTimeout + " ms", nameof(Restart));

							Thread.Sleep(RetryTimeout);
						}
					}
				}

				if (restart)
				{
					LogInfo(" Restart.");

					// Restart Manager relaunches the applications it shut down in this session,
					// reporting progress through the delegate.
					hr = RmRestart(handle, 0, (percent) => {

						LogInfo("  restarting " + percent.ToString("D3") + " %.");

					});

					if (hr != 0)
					{
						Log(TraceLevel.Error, "RmRestart failed hr: " + hr, nameof(Restart));
						error = new Win32Exception(hr);
						if (throwOnError)
							throw error;
						return;
					}
				}
			}
			finally
			{
				LogInfo("End session.");
				RmEndSession(handle);
			}

			// Reached only when no step above returned early or threw.
			error = null;
		}

		/// <summary>
		/// Progress callback for RmShutdown and RmRestart, receiving a completion percentage.
		/// </summary>
		public delegate void StatusHandler(int percentComplete);

		private void HardKill(IEnumerable<Process> processes)
		{
			// Runs from the timer thread and after a non-fatal RmShutdown error, so it can run
			// twice for the same processes. Refresh drops cached state so HasExited is current;
			// kill failures are logged and skipped.
			LogInfo(" Shutdown failed. Some processes may be stuck. Killing initiated.");

			foreach (var process in processes)
			{
				try
				{
					process.Refresh();
					if (!process.HasExited)
					{
						process.Kill();
					}
				}
				catch (Exception ex)
				{
					Log(TraceLevel.Warning, " Kill failed: " + ex.Message, nameof(HardKill));
				}
			}

			LogInfo(" Sleep KillTimeout: " + KillTimeout + " ms");

			// Blocks the calling thread for KillTimeout ms, 2000 by default, giving killed
			// processes time to exit before the caller continues.
			Thread.Sleep(KillTimeout);
		}

		/// <summary>
		/// Flag values matching the native Restart Manager status enumeration; here they are only
		/// logged.
		/// </summary>
		[Flags]
		private enum RM_APP_STATUS
		{
			RmStatusUnknown = 0x0,
			RmStatusRunning = 0x1,
			RmStatusStopped = 0x2,
			RmStatusStoppedOther = 0x4,
			RmStatusRestarted = 0x8,
			RmStatusErrorOnStop = 0x10,
			RmStatusErrorOnRestart = 0x20,
			RmStatusShutdownMasked = 0x40,
			RmStatusRestartMasked = 0x80
		}

		private enum RM_APP_TYPE
		{
			RmUnknownApp = 0,
			RmMainWindow = 1,
			RmOtherWindow = 2,
			RmService = 3,
			RmExplorer = 4,
			RmConsole = 5,
			RmCritical = 1000
		}

		/// <summary>
		/// Lists the RmShutdown results that Restart handles with a hard kill instead of failing;
		/// ERROR_CANCELLED is included along with the three described at the call site.
		/// </summary>
		private static bool IsNonFatalError(int hr)
		{
			return hr == ERROR_FAIL_NOACTION_REBOOT ||
				hr == ERROR_FAIL_SHUTDOWN ||
				hr == ERROR_SEM_TIMEOUT ||
				hr == ERROR_CANCELLED;
		}

		/// <summary>
		/// Sequential Unicode layout matching the native RM_PROCESS_INFO, with inline fixed-length
		/// name buffers, so the field order and sizes must stay as they are.
		/// </summary>
		[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct RM_PROCESS_INFO
		{
			public RM_UNIQUE_PROCESS Process;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
			public string strAppName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
			public string strServiceShortName;

			public RM_APP_TYPE ApplicationType;
			public RM_APP_STATUS AppStatus;
			public int TSSessionId;
			[MarshalAs(UnmanagedType.Bool)]
			public bool bRestartable;
		}

		/// <summary>
		/// Process id plus start time as a FILETIME, the pair Restart Manager uses to identify a
		/// process.
		/// </summary>
		private struct RM_UNIQUE_PROCESS
		{
			public int dwProcessId;
			public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
		}

		/// <summary>
		/// Defaults applied by the constructor: timeouts in milliseconds for KillTimeout and
		/// RetryTimeout, and a number of attempts for RetryCount.
		/// </summary>
		public const int DefaultKillTimeout = 2000;
		public const int DefaultRetryCount = 10;
		public const int DefaultRetryTimeout = 100;
	}
}
