/*
 * Holds the chunk size and timeout for one kind of operation, each checked in its setter, with
 * defaults of 5 MB and 150 seconds taken from ClientConfiguration.
 */
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.Extensions;
using System;

namespace Autodesk.FileTransfer.Client
{
    public class ClientOperationConfiguration : IClientOperationConfiguration
    {
        private int _chunkSize = ClientConfiguration.DefaultChunkSize;

        private TimeSpan _timeout = TimeSpan.FromSeconds(ClientConfiguration.DefaultTimeout);

        public ClientOperationConfiguration(int? chunkSize = null)
        {
            // Goes through the setter, so a requested chunk below 5 MB, for example 1 MB, fails
            // the check at construction.
            ChunkSize = chunkSize ?? ClientConfiguration.DefaultChunkSize;
        }

        public int ChunkSize
        {
            get => _chunkSize;
            set
            {
                Check.IsTrue(value >= ClientConfiguration.MinimumChunkSize, nameof(value)); // Chunk size cannot be less than minimum chunk size.
                _chunkSize = value;
            }
        }

        public TimeSpan Timeout
        {
            get => _timeout;
            set
            {
                // The check applies to TotalSeconds, so the whole span, including fractions of a
                // second, is what must pass.
                Check.IsPositive(value.TotalSeconds, nameof(value));
                _timeout = value;
            }
        }
    }
}
