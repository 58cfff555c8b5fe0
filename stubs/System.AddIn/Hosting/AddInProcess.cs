// Stand-in for System.AddIn.Hosting.AddInProcess: an external process that hosts add-ins. Start runs the add-in
// host program AddInProcess.exe (stubs/AddInProcess, found next to this assembly's original file; through mono outside Windows)
// and waits up to StartupTimeout for it to report that it runs and where it serves its add-in activator (over .NET
// remoting, see RemotingChannel); Shutdown closes its input, which ends it.
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Threading.Tasks;

namespace System.AddIn.Hosting
{
    public sealed class AddInProcess
    {
        private readonly object _lock = new object();
        private Process _process;
        private TimeSpan _startupTimeout = TimeSpan.FromSeconds(10);

        public AddInProcess()
            : this(Platform.Host)
        {
        }

        public AddInProcess(Platform platform)
        {
            Platform = platform;
        }

        public Platform Platform { get; }

        /// <summary>The id of the running process, or -1 while it doesn't run.</summary>
        public int ProcessId
        {
            get
            {
                lock (_lock)
                {
                    return _process != null && !_process.HasExited ? _process.Id : -1;
                }
            }
        }

        /// <summary>The add-in activator the running process serves.</summary>
        internal AddInActivator Activator { get; private set; }

        /// <summary>How long Start waits for the process; it can't be changed once the process was started.</summary>
        public TimeSpan StartupTimeout
        {
            get => _startupTimeout;
            set
            {
                if (value < TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                lock (_lock)
                {
                    if (_process != null)
                    {
                        throw new InvalidOperationException("The startup timeout can't be changed after the add-in process was started.");
                    }

                    _startupTimeout = value;
                }
            }
        }

        public bool Start()
        {
            lock (_lock)
            {
                if (_process != null && !_process.HasExited)
                {
                    throw new InvalidOperationException("The add-in process is already running.");
                }

                // CodeBase, not Location: a shadow-copied assembly sits in a folder without the host program.
                var program = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AddInProcess).Assembly.CodeBase).LocalPath), "AddInProcess.exe");
                var onWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                var startInfo = new ProcessStartInfo(onWindows ? program : "mono", onWindows ? string.Empty : "\"" + program + "\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                var process = Process.Start(startInfo) ?? throw new InvalidOperationException("The add-in process could not be started.");
                var ready = Task.Run(() => process.StandardOutput.ReadLine());
                if (!ready.Wait(_startupTimeout) || ready.Result?.StartsWith("ready ", StringComparison.Ordinal) != true)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (InvalidOperationException)
                    {
                        // It has already ended.
                    }

                    process.Dispose();
                    throw new InvalidOperationException($"The add-in process did not start within {_startupTimeout}.");
                }

                _process = process;
                // The host's own end of the channel, through which the add-in calls back the host objects handed to it.
                RemotingChannel.Open(nameof(AddInActivator));
                Activator = (AddInActivator)RemotingServices.Connect(typeof(AddInActivator), ready.Result.Substring("ready ".Length));
                return true;
            }
        }

        /// <summary>Ends the process; false when it wasn't running.</summary>
        public bool Shutdown()
        {
            lock (_lock)
            {
                var process = _process;
                if (process == null || process.HasExited)
                {
                    return false;
                }

                process.StandardInput.Close();
                if (!process.WaitForExit(5000))
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }

                process.Dispose();
                _process = null;
                return true;
            }
        }
    }
}
