/*
 * Produces LocationValidationResult values for upload destinations. There is one error for each
 * rejected location: drive root, subscription parent, subscription root, or not writeable. A
 * Success property covers the accepted case. Only the subscription-root error also takes drive
 * settings and a remote file system resolver.
 */
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    interface ILocationValidationResultFactory
    {
        LocationValidationResult ErrorWhenUploadToDriveRoot(string destination);
        LocationValidationResult ErrorWhenUploadToSubscriptionParent(string destination);
        LocationValidationResult ErrorWhenUploadToSubscriptionRoot(string destination, IDriveSettings settings, IRemoteFileSystemResolver remoteFileSystemResolver);
        LocationValidationResult ErrorWhenNotWriteable(string destination);
        LocationValidationResult Success { get; }
    }
}
