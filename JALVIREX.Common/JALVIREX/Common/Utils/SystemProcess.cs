using System;
using System.Diagnostics;
using JALVIREX.Common.Contracts.DotNetSystem;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// <see cref="IProcess"/> over a System.Diagnostics.Process.
    /// </summary>
    public sealed class SystemProcess : IProcess
    {
        private readonly Process _process;

        public SystemProcess(Process process)
        {
            _process = process ?? throw new ArgumentNullException(nameof(process));
        }

        public int Id => _process.Id;

        public bool HasExited => _process.HasExited;

        public bool EnableRaisingEvents
        {
            get => _process.EnableRaisingEvents;
            set => _process.EnableRaisingEvents = value;
        }

        public event EventHandler Exited
        {
            add => _process.Exited += value;
            remove => _process.Exited -= value;
        }

        public IntPtr MainWindowHandle => _process.MainWindowHandle;

        public string MainWindowTitle => _process.MainWindowTitle;

        public string ProcessName => _process.ProcessName;

        public ProcessStartInfo StartInfo => _process.StartInfo;

        public void Kill() => _process.Kill();

        public bool WaitForExit(int milliseconds) => _process.WaitForExit(milliseconds);
    }
}
