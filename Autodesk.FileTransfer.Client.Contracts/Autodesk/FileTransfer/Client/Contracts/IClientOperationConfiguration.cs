using System;

namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Settings of one kind of transfer (upload or download): part size and per-request timeout.
    /// </summary>
    public interface IClientOperationConfiguration
    {
        int ChunkSize { get; set; }

        TimeSpan Timeout { get; set; }
    }
}
