// Stand-in for the GrpcDotNetNamedPipes package (not served here): the error raised by a server.
using System;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeErrorEventArgs : EventArgs
    {
        public NamedPipeErrorEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; }
    }
}
