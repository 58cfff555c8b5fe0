/*
 * Builds upload-destination validation results for Docs drives. Each rejected destination becomes
 * an error whose message is formatted in the current culture and embeds the destination. The
 * drive-root, subscription-parent and conditional subscription-root errors share one title through
 * CreateError. The not-writeable error carries a different title.
 */
using System.Globalization;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    sealed class DocsLocationValidationResultFactory : ILocationValidationResultFactory
    {
        public LocationValidationResult ErrorWhenUploadToDriveRoot(string destination)
        {
            return CreateError(
                string.Format(CultureInfo.CurrentCulture, Resources.UploadErrorMessageOfUploadToDocsRoot, destination));
        }

        public LocationValidationResult ErrorWhenUploadToSubscriptionParent(string destination)
        {
            return CreateError(
                string.Format(CultureInfo.CurrentCulture, Resources.UploadErrorMessageOfUploadToDocsHub, destination));
        }

        public LocationValidationResult ErrorWhenUploadToSubscriptionRoot(string destination,
            IDriveSettings settings,
            IRemoteFileSystemResolver remoteFileSystemResolver)
        {
            string driveType = settings.DriveType;
            // The settings' drive type selects the remote file system. The subscription root is
            // rejected only when that file system reports CanUploadToSubscriptionRoot as false;
            // otherwise the destination passes with Success.
            if (!remoteFileSystemResolver.GetRemoteFileSystem(driveType)
                .CanUploadToSubscriptionRoot)
            {
                return CreateError(
                    string.Format(CultureInfo.CurrentCulture, Resources.UploadErrorMessageOfUploadToDocsProject,
                        destination));
            }

            return LocationValidationResult.Success;
        }

        public LocationValidationResult ErrorWhenNotWriteable(string destination)
        {
            // This skips CreateError so the result carries the invalid-destination title instead
            // of the project-files-folder title.
            return LocationValidationResult.CreateError(
                string.Format(CultureInfo.CurrentCulture, Resources.DataIngestionValidationDestinationNotWriteable,
                    destination), Resources.UploadErrorTitleOfInvalidDestination);
        }

        public LocationValidationResult Success => LocationValidationResult.Success;

        /// <summary>
        /// The caller supplies an already formatted message; only the shared title is added here.
        /// </summary>
        private static LocationValidationResult CreateError(string error)
        {
            return LocationValidationResult.CreateError(error, Resources.UploadErrorTitleOfMustUploadToAProjectFilesFolder);
        }
    }
}
