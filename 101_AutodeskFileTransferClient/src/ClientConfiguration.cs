/*
 * Holds the settings shared by upload, download and info operations: the token callbacks, the
 * storage host and path, separate chunk and timeout settings per operation, and the signed URL
 * expiry buffer. The constructor rejects null callbacks or storage strings, and every default
 * comes from the constants at the bottom of the class.
 */
using Autodesk.FileTransfer.Client.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client
{
    public class ClientConfiguration : IClientConfiguration
    {
        public Func<CancellationToken, Task<string>> TokenProvider { get; }

        public Action ResetTokenProvider { get; }

        public string StorageBase { get; }

        public string StoragePath { get; }

        public IClientOperationConfiguration UploadConfiguration { get; set; } = new ClientOperationConfiguration();

        public IClientOperationConfiguration DownloadConfiguration { get; set; } = new ClientOperationConfiguration();

        /// <summary>
        /// Starts at DefaultRetries, which is 1; this property has no range check, unlike the
        /// expiry buffer below.
        /// </summary>
        public int Retries { get; set; } = DefaultRetries;

        private int _signedUrlExpiryBufferSeconds = DefaultSignedUrlExpiryBufferSeconds;

        public int SignedUrlExpiryBufferSeconds
        {
            get { return _signedUrlExpiryBufferSeconds; }
            set
            {
                // Zero is accepted; a negative value throws before the field changes.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value), "SignedUrlExpiryBufferSeconds must be at least 0.");
                _signedUrlExpiryBufferSeconds = value;
            }
        }

        public ClientConfiguration(
            Func<CancellationToken, Task<string>> tokenProvider,
            Action resetTokenProvider,
            string storageBase,
            string storagePath,
            int? signedUrlExpiryBufferSeconds = null)
        {
            TokenProvider = tokenProvider ?? throw new ArgumentNullException(nameof(tokenProvider));
            ResetTokenProvider = resetTokenProvider ?? throw new ArgumentNullException(nameof(resetTokenProvider));
            StorageBase = storageBase ?? throw new ArgumentNullException(nameof(storageBase));
            StoragePath = storagePath ?? throw new ArgumentNullException(nameof(storagePath));
            // Assigning through the property rather than the field makes a negative constructor
            // argument throw the same exception as the setter; null falls back to 30 seconds.
            SignedUrlExpiryBufferSeconds = signedUrlExpiryBufferSeconds ?? DefaultSignedUrlExpiryBufferSeconds;
        }

        public const int DefaultChunkSize = 5 * 1024 * 1024; // 5MB.

        public const int DefaultTimeout = 150; // 150 seconds.

        public const int DefaultRetries = 1;

        public const int DefaultSignedUrlExpiryBufferSeconds = 30;

        /// <summary>
        /// Equal to DefaultChunkSize, so the default 5 MB chunk is also the smallest one
        /// ClientOperationConfiguration will accept.
        /// </summary>
        public const int MinimumChunkSize = 5 * 1024 * 1024;
    }
}
