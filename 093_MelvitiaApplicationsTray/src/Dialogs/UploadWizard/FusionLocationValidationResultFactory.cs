/*
 * Produces the location validation results for uploads to Fusion drives, formatting each message
 * resource with the destination in the current culture. It has the same shape as the Forma results
 * but uses Fusion messages and a different shared title, and it never rejects the subscription
 * root.
 */
using System.Globalization;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class FusionLocationValidationResultFactory : ILocationValidationResultFactory
    {
        public LocationValidationResult ErrorWhenUploadToDriveRoot(string destination)
            => CreateError(string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.UploadErrorMessageOfUploadToFusionRoot,
                destination));

        public LocationValidationResult ErrorWhenUploadToSubscriptionParent(string destination)
            => CreateError(string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.UploadErrorMessageOfUploadToFusionHub,
                destination));

        /// <summary>
        /// Always Success: the settings and resolver are not consulted, so any drive type may take
        /// uploads at the subscription root.
        /// </summary>
        public LocationValidationResult ErrorWhenUploadToSubscriptionRoot(string destination, IDriveSettings settings, IRemoteFileSystemResolver remoteFileSystemResolver)
            => LocationValidationResult.Success;

        public LocationValidationResult ErrorWhenNotWriteable(string destination) => LocationValidationResult.CreateError(
                string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.DataIngestionValidationDestinationNotWriteable,
                    destination),
                Properties.Resources.UploadErrorTitleOfInvalidDestination);

        public LocationValidationResult Success => LocationValidationResult.Success;

        /// <summary>
        /// Shared title for the drive-root and subscription-parent errors; the not-writeable error
        /// keeps its own invalid-destination title.
        /// </summary>
        private static LocationValidationResult CreateError(string error)
            => LocationValidationResult.CreateError(
                error,
                Properties.Resources.UploadErrorTitleOfMustUploadToAProjectOrProjectFolder);
    }
}
