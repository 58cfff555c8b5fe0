/*
 * Rejects uploads of files that are online-only. ThrowIfOnlineOnlyFile asks the injected service
 * about the path and throws an ExpectedException with a localized message when the service reports
 * true. Otherwise it returns without doing anything.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobProcessor
{
    /// <inheritdoc/>
    sealed class FileUploadChecker : IFileUploadChecker
    {
        private readonly IOnlineOnlyFileService _onlineOnlyFileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadChecker"/> class.
        /// </summary>
        /// <param name="onlineOnlyFileService">The online-only file service.</param>
        public FileUploadChecker(IOnlineOnlyFileService onlineOnlyFileService)
        {
            // A null service is rejected here, so later checks never dereference a missing
            // service.
            _onlineOnlyFileService = onlineOnlyFileService ?? throw new ArgumentNullException(nameof(onlineOnlyFileService));
        }

        /// <inheritdoc/>
        public void ThrowIfOnlineOnlyFile(IFilePath filePath)
        {
            if (_onlineOnlyFileService.IsOnlineOnlyFile(filePath))
            {
                throw new ExpectedException(Resources.OnlineOnlyFileUploadNotSupported);
            }
        }
    }
}
