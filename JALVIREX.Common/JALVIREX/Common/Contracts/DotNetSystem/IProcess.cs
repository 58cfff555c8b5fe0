using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.DotNetSystem
{
    public interface IProcess
    {
        int Id { get; }
        bool HasExited { get; }
        bool EnableRaisingEvents { get; set; }
        event EventHandler Exited;
        IntPtr MainWindowHandle { get; }
        string MainWindowTitle { get; }
        string ProcessName { get; }
        ProcessStartInfo StartInfo { get; }
        void Kill();
        bool WaitForExit(int milliseconds);
    }
}
