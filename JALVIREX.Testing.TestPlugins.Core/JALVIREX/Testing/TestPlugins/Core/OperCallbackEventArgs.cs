using System;

namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// Reports back to the requester of an operation on a file.
    /// </summary>
    public class OperCallbackEventArgs : EventArgs
    {
        public OperCallbackEventArgs(string fileName, string operation, OperStatus status)
        {
            FileName = fileName;
            Operation = operation;
            Status = status;
        }

        public string FileName { get; }

        public string Operation { get; }

        public OperStatus Status { get; }

        public OperTimingInfo TimingInfo { get; set; }
    }
}
