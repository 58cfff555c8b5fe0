using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.Core.DataIngestion;
using Melvitia.Core.Drive;
using Melvitia.Core;
using Melvitia.Core.SubscriptionManager;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using Melvitia.Applications.Tray.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Melvitia.VirtualFileSystem.Contracts;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Responsible for validating the source and destination of a data ingestion operation.
    /// </summary>
    internal sealed class DataIngestionLocationValidator : IDataIngestionLocationValidator
    {
        private readonly IDriveSelector _driveSelector;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
        private readonly IDriveTypeServiceSelector<ILocationValidationResultFactory> _locationValidationServiceSelector;

        public DataIngestionLocationValidator(IDriveSelector driveSelector, ISubscriptionManager subscriptionManager,
            IRemoteFileSystemResolver remoteFileSystemResolver,
            IDriveTypeServiceSelector<ILocationValidationResultFactory> locationValidationServiceSelector)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(locationValidationServiceSelector, nameof(locationValidationServiceSelector));

            _driveSelector = driveSelector;
            _subscriptionManager = subscriptionManager;
            _remoteFileSystemResolver = remoteFileSystemResolver;
            _locationValidationServiceSelector = locationValidationServiceSelector;
        }

        /// <summary>
        /// Checks run in order: first a shared parent, then that no source is inside a mounted
        /// drive. The first failure is returned.
        /// </summary>
        public LocationValidationResult ValidateSourceWithMessage(IEnumerable<IFileSystemPath> localDataLocation)
        {
            var sameParentResult = ValidateSourceHaveSameParentWithMessage(localDataLocation);
            if (sameParentResult != LocationValidationResult.Success)
            {
                return sameParentResult;
            }

            if (IsSourceInWorkspace(localDataLocation))
            {
                // An empty title is passed here, unlike the destination errors, which supply one.
                return LocationValidationResult.CreateError(Resources.DataIngestionValidationSourceInWorkspace, "");
            }

            return LocationValidationResult.Success;
        }

        public LocationValidationResult ValidateSourceHaveSameParentWithMessage(IEnumerable<IFileSystemPath> localDataLocation)
        {
            if (HasSameParent(localDataLocation) == false)
            {
                return LocationValidationResult.CreateError(Resources.DataIngestionValidationSameParent, "");
            }

            return LocationValidationResult.Success;
        }

        /// <summary>
        /// Fails if the destination maps to no mounted drive. Checks for a forbidden location
        /// (drive root, above a subscription root, or a subscription root) come before the
        /// writability check.
        /// </summary>
        public LocationValidationResult ValidateDestinationWithMessage(FolderPath cloudDestination)
        {
            var validatingDrive = GetDriveForDestination(cloudDestination);
            if (validatingDrive == null)
            {
                return LocationValidationResult.CreateError(
                    string.Format(CultureInfo.CurrentCulture, Resources.DataIngestionValidationDestinationNotInDrive,
                        cloudDestination.Value), Resources.UploadErrorTitleOfGenericException);
            }

            // The error wording comes from a factory chosen by drive type, so different drive
            // types can report the same failure differently.
            var locationValidationResultService = _locationValidationServiceSelector.Select(validatingDrive.Settings.DriveType);
            var pathLocationResult = ValidateDestinationPathLocation(cloudDestination, validatingDrive, locationValidationResultService);
            if (pathLocationResult.IsValidLocation == false)
            {
                return pathLocationResult;
            }

            return ValidateDestinationIsWriteable(cloudDestination, validatingDrive, locationValidationResultService);
        }

        private LocationValidationResult ValidateDestinationPathLocation(FolderPath cloudDestination,
            IReadOnlyMountedDrive drive, ILocationValidationResultFactory resultFactory)
        {
            switch (GetPathLocationForDestination(cloudDestination, drive))
            {
                case PathLocation.DriveRoot:
                    return resultFactory.ErrorWhenUploadToDriveRoot(cloudDestination.Value);
                case PathLocation.SubscriptionParent:
                    return resultFactory.ErrorWhenUploadToSubscriptionParent(cloudDestination.Value);
                case PathLocation.SubscriptionRoot:
                {
                    return resultFactory.ErrorWhenUploadToSubscriptionRoot(drive.Settings.Name, drive.Settings, _remoteFileSystemResolver);
                }
                default:
                    return resultFactory.Success; //Destination is a valid upload path.
            }
        }

        private static LocationValidationResult ValidateDestinationIsWriteable(FolderPath cloudDestination,
            IMountedDrive drive, ILocationValidationResultFactory resultFactory)
        {
            if (IsDestinationWriteable(cloudDestination, drive) == false)
            {
                return resultFactory.ErrorWhenNotWriteable(cloudDestination.Value);
            }

            return resultFactory.Success; //Destination is writeable. 
        }
        /// <summary>
        /// An empty selection counts as sharing a parent. Comparison goes through FolderPath
        /// equality on the parents' full paths. A root path such as "C:\" has no parent, and
        /// GetParent returns null for it, which makes .FullName throw here.
        /// </summary>
        public bool HasSameParent(IEnumerable<IFileSystemPath> localDataLocation)
        {
            if (localDataLocation.Any() is false)
            {
                return true;
            }
            FolderPath sharedParent = new FolderPath(System.IO.Directory.GetParent(localDataLocation.First().Value).FullName);
            return localDataLocation.All(path =>
            {
                var pathParent = new FolderPath(System.IO.Directory.GetParent(path.Value).FullName);
                return sharedParent.Equals(pathParent);
            });
        }

        private bool IsSourceInWorkspace(IEnumerable<IFileSystemPath> localDataLocation)
        {
            return _driveSelector.FindDriveForAny(localDataLocation) != null;
        }

        private IMountedDrive GetDriveForDestination(FolderPath cloudDestination)
        {
            return _driveSelector.TryFindDriveByPath(cloudDestination);
        }

        /// <summary>
        /// Returns the path location by using the given target upload path to check if it is a drive root folder,  shared folder, etc.
        /// While the upload path had not alerady been upload, try to go up the upload path to check if it belongs to shared folder. 
        /// Example: a brand-new upload path drive:\test_folder\child_folder, where test_folder belong to shared folder, this method will return PathLocation.SubscriptionFolder.
        /// </summary>
        /// <returns> The path location of given upload path </returns>
        private PathLocation GetPathLocationForDestination(FolderPath cloudDestination, IReadOnlyMountedDrive drive)
        {
            // The destination is turned into a path relative to the drive workspace so the
            // subscription manager can classify it.
            var relativePath = new FileRelativePath(Directory.RelativePathFromFullPath(drive.GetWorkspaceLocation().Value, cloudDestination.Value));
            var pathLocation = _subscriptionManager.ValidatePath(
                drive.Settings.DriveType, relativePath);
            // A tracked result is final; only untracked, not-yet-existing paths fall back to their
            // ancestors.
            if (pathLocation != PathLocation.Unrelated)
            {
                return pathLocation;
            }

            return GetNearestDestinationPathLocation(relativePath, drive);
        }

        /// <summary>
        /// Try to go up the relative path to check path location by recursion, until relative path returns
        /// the determinate path (drive root folder, shared folder, etc). For the case of non-existing relative path folder(s) (aka Not Tracked),
        /// return the path location of first ancestor folder.
        /// Example: a brand-new upload path drive:\test_folder\child_folder, where test_folder belong to shared folder.
        ///          It will return PathLocation.SubscriptionFolder. 
        /// </summary>
        /// <returns>The path location of given or first ancestor upload path</returns>
        private PathLocation GetNearestDestinationPathLocation(RelativePath relativePath, IReadOnlyMountedDrive drive)
        {
            // Recursion ends at the empty relative path, which is the drive root. So a chain of
            // untracked folders resolves to DriveRoot if no ancestor is tracked.
            if (relativePath.Equals(new RelativePath("")))
            {
                return PathLocation.DriveRoot;
            }
            var ancestoryRelativePath = relativePath.GetParentFolder();
            // Every ancestor is classified before the current path, so the cost grows with depth.
            // The ancestor's result is used only if this path is untracked.
            var ancestoryPathLocation = GetNearestDestinationPathLocation(ancestoryRelativePath, drive);
            var pathLocation = _subscriptionManager.ValidatePath(drive.Settings.DriveType, relativePath);
            if (pathLocation != PathLocation.Unrelated)
            {
                return pathLocation;
            }
            return ancestoryPathLocation;
        }

        private static bool IsDestinationWriteable(FolderPath cloudDestination, IReadOnlyMountedDrive drive)
        {
            // A missing model entry, which happens for folders not yet created, counts as
            // writeable; only an existing entry with CanCreate false blocks the upload.
            return drive.GetLocalFileSystemInfo(cloudDestination)?.CanCreate ?? true; //Newly created target folders won't exist in the model.
        }
    }
}
