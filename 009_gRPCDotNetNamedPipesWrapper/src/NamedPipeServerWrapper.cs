using GrpcDotNetNamedPipes;
using gRPCDotNetNamedPipes.Contracts;
using System;

namespace gRPCDotNetNamedPipesWrapper
{
    /// <summary>
    /// Wrapper class for <see cref="INamedPipeServer" />.
    /// </summary>
    /// <seealso cref="gRPCDotNetNamedPipes.Contracts.INamedPipeServer" />
    internal sealed class NamedPipeServerWrapper : gRPCDotNetNamedPipes.Contracts.INamedPipeServer, IDisposable
    {
        private readonly GrpcDotNetNamedPipes.NamedPipeServer _namedPipeServer;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedPipeServerWrapper" /> class.
        /// </summary>
        /// <param name="namedPipeServer">The named pipe server.</param>
        /// <exception cref="System.ArgumentNullException">namedPipeServer</exception>
        public NamedPipeServerWrapper(NamedPipeServer namedPipeServer)
        {
            // Null is rejected here so every later member can use the server without checks.
            _namedPipeServer = namedPipeServer ?? throw new ArgumentNullException(nameof(namedPipeServer));
            // Subscribing in the constructor means errors raised from the first Start onward reach
            // the handler.
            _namedPipeServer.Error += namedPipeServer_Error;
        }

        private void namedPipeServer_Error(object sender, GrpcDotNetNamedPipes.NamedPipeErrorEventArgs e)
        {
            var error = e.Error;
            // Errors of this type are ignored here, as they can arise while the pipe is being
            // disposed.
            if (error is ObjectDisposedException)
            {
                return;
            }

            var isAbort = error is System.Threading.ThreadAbortException;
            string message = error.Message;
        }

        /// <summary>
        /// Gets the service binder.
        /// </summary>
        /// <value>
        /// The service binder.
        /// </value>
        public Grpc.Core.ServiceBinderBase ServiceBinder => _namedPipeServer.ServiceBinder;

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing before disposal stops the handler from running for errors raised
            // during teardown.
            _namedPipeServer.Error -= namedPipeServer_Error;
            _namedPipeServer.Dispose();
        }
        #endregion // IDisposable Members

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // Services must be bound through ServiceBinder before this call.
            _namedPipeServer.Start();
        }
    }
}
