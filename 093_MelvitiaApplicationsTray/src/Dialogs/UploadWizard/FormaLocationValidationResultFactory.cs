/*
 * Produces the location validation results for uploads to Forma drives. Each error method formats
 * its resource message with the destination in the current culture and wraps it in a
 * LocationValidationResult with a title. The drive-root, subscription-parent and subscription-root
 * errors share one title through CreateError, while the not-writeable error carries its own title.
 */
using System.Globalization;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class FormaLocationValidationResultFactory : ILocationValidationResultFactory
    {
        public LocationValidationResult ErrorWhenUploadToDriveRoot(string destination)
            => CreateError(string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.UploadErrorMessageOfUploadToFormaRoot,
                destination));

        public LocationValidationResult ErrorWhenUploadToSubscriptionParent(string destination)
            => CreateError(string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.UploadErrorMessageOfUploadToFormaHub,
                destination));

        public LocationValidationResult ErrorWhenUploadToSubscriptionRoot(string destination, IDriveSettings settings, IRemoteFileSystemResolver remoteFileSystemResolver)
        {
            var driveType = settings.DriveType;
            var remoteFileSystem = remoteFileSystemResolver.GetRemoteFileSystem(driveType);
            // Whether the subscription root is allowed depends on the remote file system resolved
            // from the drive's type: if it reports CanUploadToSubscriptionRoot the result is
            // Success, otherwise it is an error naming the destination.
            return remoteFileSystem.CanUploadToSubscriptionRoot
                ? LocationValidationResult.Success
                : CreateError(string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.UploadErrorMessageOfUploadToFormaProject,
                    destination));
        }

        public LocationValidationResult ErrorWhenNotWriteable(string destination) => LocationValidationResult.CreateError(
                string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.DataIngestionValidationDestinationNotWriteable,
                    destination),
                Properties.Resources.UploadErrorTitleOfInvalidDestination);

        public LocationValidationResult Success => LocationValidationResult.Success;

        /// <summary>
        /// Supplies the common title for the three placement errors, so only the message differs
        /// between them.
        /// </summary>
        private static LocationValidationResult CreateError(string error)
            => LocationValidationResult.CreateError(
                error,
                Properties.Resources.UploadErrorTitleOfMustUploadToAProjectFilesFolder);
    }
}
