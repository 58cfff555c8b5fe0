/*
 * Builds the operation clients and their helpers from three service creators received once through
 * the constructor. Download and upload clients receive the factory itself, so they can ask it for
 * stream hashers and signed URL providers while an operation runs. Each Create call returns a new
 * instance, while the creators are shared.
 */
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.OssService.Contracts;
using Autodesk.FileTransfer.Client.S3Service.Contracts;
using Autodesk.FileTransfer.Client.Source;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client
{
    internal sealed class FileTransferClientInternalFactory : IFileTransferClientInternalFactory
    {
        private readonly IOssServiceCreator _ossServiceCreator;
        private readonly IS3ServiceCreator _s3ServiceCreator;
        private readonly ISignedUrlExpiryCalculator _signedUrlExpiryCalculator;

        public FileTransferClientInternalFactory(
            IOssServiceCreator ossServiceCreator,
            IS3ServiceCreator s3ServiceCreator,
            ISignedUrlExpiryCalculator signedUrlExpiryCalculator)
        {
            // A missing dependency throws when the factory is built, not when an operation runs.
            _ossServiceCreator = ossServiceCreator ?? throw new ArgumentNullException(nameof(ossServiceCreator));
            _s3ServiceCreator = s3ServiceCreator ?? throw new ArgumentNullException(nameof(s3ServiceCreator));
            _signedUrlExpiryCalculator = signedUrlExpiryCalculator ?? throw new ArgumentNullException(nameof(signedUrlExpiryCalculator));
        }

        public IDownloadClient CreateDownloadClient(IClientConfiguration clientConfiguration)
        {
            // Passing this lets the download client's restart path create new hashers through the
            // same factory.
            return new DownloadClient(
                clientConfiguration,
                _ossServiceCreator,
                _s3ServiceCreator,
                _signedUrlExpiryCalculator,
                this);
        }

        public IDownloadStreamHasher CreateDownloadStreamHasher(Stream destination)
        {
            return new DownloadStreamHasher(destination);
        }

        public IFileTransferClient CreateFileTransferClient(IClientConfiguration clientConfiguration)
        {
            return new FileTransferClient(clientConfiguration, this);
        }

        public IUploadClient CreateUploadClient(IClientConfiguration clientConfiguration)
        {
            return new UploadClient(
                clientConfiguration,
                _ossServiceCreator,
                _s3ServiceCreator,
                _signedUrlExpiryCalculator,
                this);
        }

        public IInfoClient CreateInfoClient(IClientConfiguration clientConfiguration)
        {
            // The info client needs only the configuration and the OSS service creator.
            return new InfoClient(clientConfiguration, _ossServiceCreator);
        }

        public ISignedUrlProvider CreateSignedUrlProvider(
            IClientConfiguration clientConfiguration,
            Func<int, CancellationToken, Task<IReadOnlyList<(Uri Uri, long Size)>>> fetchUrls,
            Func<Uri, DateTimeOffset?> tryGetExpiry)
        {
            // Wraps the two callbacks together with the configuration; DownloadClient supplies a
            // fetch callback that returns one URL per call.
            return new PrefetchingSignedUrlProvider(clientConfiguration, fetchUrls, tryGetExpiry);
        }

    }
}
