/*
 * Helpers for locating Windows Explorer processes and related system state. They find shell
 * processes whose main module is explorer.exe in the Windows directory and pick the
 * earliest-started one. They also list the top-level windows a process owns and read
 * WaitToKillServiceTimeout, which Restart uses to arm its kill timer. Finally, they report the
 * processes holding a file after a sharing-violation error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using static System.FormattableString;

namespace callback.ShellBoost.Core.Utilities
{
	public sealed partial class RestartManager
	{
		// Note that a window belongs only to a single process,
		// even though other processes might install hooks into that window.
		// https://msdn.microsoft.com/en-us/library/ms633522(v=vs.71).aspx

		public static Process GetRootExplorerProcess()
		{
			Process result = null;

			foreach (var process in EnumExplorerProcesses())
			{
				// Keeps the process with the earliest StartTime, so the first-launched shell wins;
				// null comes back when no matching explorer.exe is running.
				if (result == null || process.StartTime < result.StartTime)
				{
					result = process;
				}
			}

			return result;
		}

		public static IEnumerable<Process> EnumExplorerProcesses()
		{
			string explorerPath = Path.Combine(Environment.GetEnvironmentVariable("windir"), "explorer.exe");

			foreach (var process in Process.GetProcessesByName("explorer"))
			{
				string fileName;
				try
				{
					// Reading MainModule can throw Win32Exception for processes this one cannot
					// inspect; those are skipped rather than failing the whole enumeration.
					fileName = process.MainModule.FileName;
				}
				catch (Win32Exception)
				{
					continue;
				}

				if (fileName.EqualsIgnoreCase(explorerPath))
					yield return process;
			}
		}

		public static IReadOnlyList<IntPtr> EnumProcessWindows(Process process)
		{
			if (process == null)
				throw new ArgumentNullException(nameof(process));

			var handles = new List<IntPtr>();

			EnumWindows((h, p) =>
			{
				// EnumWindows visits top-level windows only; each is matched to its owning process
				// id, and returning true keeps the enumeration going.
				GetWindowThreadProcessId(h, out var wp);

				if (wp == process.Id)
				{
					handles.Add(h);
				}

				return true;
			}, IntPtr.Zero);

			return handles;
		}

		public static int GetWaitToKillTimeout()
		{
			using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control", false))
			{
				if (key != null)
				{
					var value = key.GetValue("WaitToKillServiceTimeout", 0);
					if (value != null)
					{
						// The value is read as text and parsed, so a missing key, a missing value
						// or unparsable text all yield 0.
						if (int.TryParse(value.ToString(), out int result))
							return result;
					}
				}

				return 0;
			}
		}

		public static IReadOnlyList<Process> GetSharingViolationProcesses(string filePath, Exception error)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));

			// Restart Manager is queried only when some exception in the error's chain is a
			// sharing violation; otherwise the result is empty.
			if (error.EnumerateAllExceptions().Any(e => IOUtilities.IsSharingViolation(e, true)))
				return GetLockingProcesses(filePath);

			return Array.Empty<Process>();
		}
	}
}
