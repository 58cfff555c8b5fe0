/*
 * Supplies the file transfer client with storage location, chunk sizes, a retry count, the signed
 * URL expiry buffer, and token access. Tokens come from the authenticator. The short constructor
 * reads the storage values from tray settings and the tuning values from feature flags, then
 * passes them to the full constructor. The full constructor fills any missing numbers with
 * defaults.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.FileTransfer.Client;
using Autodesk.FileTransfer.Client.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    /// <summary>
    /// Implementation for <see cref="IClientConfiguration"/>
    /// </summary>
    internal class FileTransferClientConfiguration : IClientConfiguration
    {
        private readonly IAuthenticator _authenticator;

        /// <summary>
        /// The settings and featureFlags arguments are read before the chained constructor runs. A
        /// null value here therefore throws a NullReferenceException instead of reaching a Check.
        /// </summary>
        public FileTransferClientConfiguration(IAuthenticator authenticator, ITrayConfigurationSettings settings, IFeatureFlags featureFlags)
            : this(authenticator, settings.FileTransferDirectS3ApiBase, settings.FileTransferDirectS3ApiPath, featureFlags.SignedUrlExpiryBufferSeconds, featureFlags.S3ConfiguredUploadChunkSize, featureFlags.S3ConfiguredDownloadChunkSize)
        {
        }

        public FileTransferClientConfiguration(
            IAuthenticator authenticator,
            string storageBase,
            string storagePath,
            int? signedUrlExpiryBufferSeconds,
            int? uploadChunkSize,
            int? downloadChunkSize)
        {
            Check.IsNotNull(authenticator, nameof(authenticator));
            _authenticator = authenticator;

            // 5 × 1024 × 1024 = 5,242,880 bytes, used when a feature flag leaves a chunk size
            // unset.
            const int defaultDownloadOrUploadChunkSize = 5 * 1024 * 1024;

            StorageBase  = storageBase;
            StoragePath = storagePath;

            // Only null falls back to the default. A configured 0 or negative value is passed
            // through unchanged.
            int newUploadSize = uploadChunkSize ?? defaultDownloadOrUploadChunkSize;
            int newDownloadSize = downloadChunkSize ?? defaultDownloadOrUploadChunkSize;

            UploadConfiguration = new ClientOperationConfiguration(newUploadSize);
            DownloadConfiguration = new ClientOperationConfiguration(newDownloadSize);

            // Uses 30 seconds when the flag is unset.
            SignedUrlExpiryBufferSeconds = signedUrlExpiryBufferSeconds ?? 30;
        }

        /// <summary>
        /// The token is fetched synchronously and wrapped in a completed task, so the cancellation
        /// token is never consulted.
        /// </summary>
        public Func<CancellationToken, Task<string>> TokenProvider => GetToken;

        /// <summary>
        /// Calls RefreshOAuth2Token with true each time the client asks for a reset.
        /// </summary>
        public Action ResetTokenProvider => RefreshToken;

        public string StorageBase { get;}
        public string StoragePath { get;}

        private void RefreshToken()
        {
            _authenticator.RefreshOAuth2Token(true);
        }

        private Task<string> GetToken(CancellationToken cancellationToken)
        {
            return Task.FromResult(_authenticator.GetOAuth2AccessToken());
        }

        // Upload configuration.
        public IClientOperationConfiguration UploadConfiguration { get; set; }

        // Download configuration.
        public IClientOperationConfiguration DownloadConfiguration { get; set; }

        // Force Refresh of Signed Url within the expiry buffer time
        public int SignedUrlExpiryBufferSeconds { get; set; }
        
        /// <summary>
        /// Starts at 1. Nothing in this class changes it.
        /// </summary>
        public int Retries { get; set; } = 1;
    }
}
