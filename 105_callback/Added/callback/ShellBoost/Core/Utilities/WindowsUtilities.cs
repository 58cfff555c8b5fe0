using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Registry, window (user32) and process helpers.
    /// </summary>
    public static class WindowsUtilities
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetProp(IntPtr hWnd, string lpString, IntPtr hData);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetProp(IntPtr hWnd, string lpString);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SWP flags);

        private static readonly Lazy<Version> _kernelVersion = new Lazy<Version>(GetKernelVersion, true);

        /// <summary>The version of the operating system kernel.</summary>
        public static Version KernelVersion => _kernelVersion.Value;

        private static Version GetKernelVersion()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var path = Path.Combine(Environment.SystemDirectory, "kernel32.dll");
                if (File.Exists(path))
                {
                    var info = FileVersionInfo.GetVersionInfo(path);
                    return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
                }
            }
            return Environment.OSVersion.Version;
        }

        /// <summary>Opens a writable sub key, creating it when missing.</summary>
        public static RegistryKey EnsureSubKey(this RegistryKey root, string name)
        {
            if (root == null)
                throw new ArgumentNullException(nameof(root));

            return root.OpenSubKey(name, true) ?? root.CreateSubKey(name);
        }

        public static int GetWindowProcessId(IntPtr hwnd)
        {
            GetWindowThreadProcessId(hwnd, out var pid);
            return pid;
        }

        public static string GetWindowClass(IntPtr hwnd)
        {
            var sb = new StringBuilder(256);
            GetClassName(hwnd, sb, sb.Capacity);
            return sb.ToString();
        }

        public static IEnumerable<IntPtr> EnumerateParentWindows(IntPtr hwnd)
        {
            var parent = GetParent(hwnd);
            while (parent != IntPtr.Zero)
            {
                yield return parent;
                parent = GetParent(parent);
            }
        }

        /// <summary>True when <paramref name="parent"/> is an ancestor of <paramref name="hwnd"/>.</summary>
        public static bool IsParentWindow(IntPtr parent, IntPtr hwnd)
        {
            if (parent == IntPtr.Zero || hwnd == IntPtr.Zero)
                return false;

            foreach (var p in EnumerateParentWindows(hwnd))
            {
                if (p == parent)
                    return true;
            }
            return false;
        }

        public static bool IsWindowsExplorer(Process process) => IsProcess(process, "explorer");

        public static bool IsOutlook(Process process) => IsProcess(process, "outlook");

        public static bool IsPickerHost(Process process) => IsProcess(process, "PickerHost");

        private static bool IsProcess(Process process, string name)
        {
            if (process == null)
                return false;

            try
            {
                return string.Equals(process.ProcessName, name, StringComparison.OrdinalIgnoreCase);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Runs <paramref name="func"/> on a new STA thread and gives its result.</summary>
        public static Task<T> DoModelessAsync<T>(Func<T> func)
        {
            if (func == null)
                throw new ArgumentNullException(nameof(func));

            var tcs = new TaskCompletionSource<T>();
            var thread = new Thread(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return tcs.Task;
        }
    }
}
