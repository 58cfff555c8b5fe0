using System;
using System.IO;

namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Hashes what is written to the destination on its way through.
    /// </summary>
    public interface IDownloadStreamHasher : IDisposable
    {
        Stream Destination { get; }

        string ValidateHash();
    }
}
