using System;
using System.AddIn.Hosting;
using System.ComponentModel;
using System.Diagnostics;

namespace Melvitia.AddIns.Host.Maf {

    /// <summary>
    /// Provides methods and properties required to implement an <see cref="AddInProcessWrapper"/>.
    /// </summary>
    [DebuggerDisplay("{AddInProcess.ProcessId}")]
    internal sealed class AddInProcessWrapper : IAddInProcess {

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInProcessWrapper"/> class.
        /// </summary>
        public AddInProcessWrapper(AddInProcess addInProcess) {
            // The wrapped process is required, so ProcessId and the other members never see null.
            AddInProcess = addInProcess ?? throw new ArgumentNullException(nameof(addInProcess));
        }

        public AddInProcess AddInProcess { get; }

        /// <summary>
        /// <see cref="IAddInProcess.ProcessId"/>
        /// </summary>
        public int ProcessId {
            get { return AddInProcess.ProcessId; }
        }

        /// <summary>
        /// <see cref="IAddInProcess.StartupTimeout"/>
        /// </summary>
        public TimeSpan StartupTimeout {
            get { return AddInProcess.StartupTimeout; }
            set { AddInProcess.StartupTimeout = value; }
        }

        /// <summary>
        /// <see cref="IAddInProcess.Shutdown"/>
        /// </summary>
        public bool Shutdown() {
            return AddInProcess.Shutdown();
        }

        /// <summary>
        /// <see cref="IAddInProcess.Start"/>
        /// </summary>
        public bool Start() {
            // Only Win32Exception and InvalidOperationException are rewrapped; any other exception
            // passes through unchanged.
            try {
                return AddInProcess.Start();
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException) {
                // Start failures surface only as AddInException, keeping the inner exception for
                // its details.
                throw new AddInException(ex.Message, ex);
            }
        }

    }

}
