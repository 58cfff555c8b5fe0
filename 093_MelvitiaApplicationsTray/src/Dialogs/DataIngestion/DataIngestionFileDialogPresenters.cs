/*
 * Shows the file and folder pickers of the data ingestion flow and remembers, per picker, the
 * folder last chosen, so the next dialog of the same kind opens there. Each Show method passes its
 * remembered location to IFileDialogPresenters and updates it only when something was picked, so a
 * dialog that returns nothing keeps the old start folder. The four locations live only in this
 * instance and start out null. The destination picker returns a long-path form of the chosen
 * folder but remembers the form the dialog returned.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.Drive;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using Directory = System.IO.Directory;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DataIngestionFileDialogPresenters : IDataIngestionFileDialogPresenters
    {
        private readonly IFileDialogPresenters _fileDialogPresenters;
        private readonly IDriveSelector _driveSelector;
        private readonly ILongPathHelper _longPathHelper;
        private FolderPath _sourceStartLocation;
        private FolderPath _destinationStartLocation;
        private FolderPath _inventorProjectLocation;
        private FolderPath _resolveReferenceLocation;

        public DataIngestionFileDialogPresenters(IFileDialogPresenters fileDialogPresenters, IDriveSelector driveSelector, ILongPathHelper longPathHelper)
        {
            _fileDialogPresenters = fileDialogPresenters;
            _driveSelector = driveSelector;
            _longPathHelper = longPathHelper;
        }

        public IEnumerable<FilePath> ShowSourceSelectionDialog()
        {
            var filePathCollection = _fileDialogPresenters.ShowOpenFileDialog(
                true,
                true,
                string.Empty,
                _sourceStartLocation);

            // A null or empty result leaves the start folder unchanged; picking C:\Parts\a.dwg and
            // C:\Parts\b.dwg makes the next dialog open in C:\Parts, taken from the first file
            // only.
            if (filePathCollection != null && filePathCollection.Any())
            {
                _sourceStartLocation = Directory.GetParent(filePathCollection.First())
                    .FullName.ToFolderPath();
            }

            return filePathCollection;
        }

        public FolderPath ShowDestinationSelectionDialog()
        {
            var title = Resources.DataIngestionWizardSelectCloudDestination;
            // The virtual-location browser is used only when a start folder is remembered and a
            // drive is found for it; the first call, or a remembered path on no known drive, falls
            // back to the plain browser.
            var destinationDrive = _destinationStartLocation != null ?
                _driveSelector.TryFindDriveByPath(_destinationStartLocation) : null;

            var destination = _destinationStartLocation != null && destinationDrive != null ?
                _fileDialogPresenters.ShowFolderBrowserDialogInVirtualLocation(title,
                    _destinationStartLocation,
                    destinationDrive.GetWorkspaceLocation()) :
                _fileDialogPresenters.ShowFolderBrowserDialog(title,
                    _destinationStartLocation);

            if (destination != null)
            {
                // The path is remembered before normalizing, so the next dialog starts from the
                // form the dialog itself returned.
                _destinationStartLocation = destination;
                destination = NormalizeToLongPath(destination);
            }

            return destination;
        }

        private FolderPath NormalizeToLongPath(FolderPath folderPath)
        {
            var destinationPath = folderPath.Value;
            // When no long form is found, the path is returned unchanged.
            if (!_longPathHelper.TryGetLongPath(destinationPath, out var longPath))
            {
                return folderPath;
            }

            return longPath.ToFolderPath();
        }

        public FilePath ShowInventorProjectSelectionDialog()
        {
            var filePath = _fileDialogPresenters.ShowOpenFileDialog(
                false,
                true,
                Resources.SelectInventorProjectFileFilter,
                _inventorProjectLocation)?.FirstOrDefault();

            if (filePath != null)
            {
                _inventorProjectLocation = Directory.GetParent(filePath)
                    .FullName.ToFolderPath();
            }

            return filePath;
        }

        public FilePath ShowFindNewReferenceSelectionDialog(FileSystemPath originalFilePath)
        {
            string fileName = Path.GetFileName(originalFilePath);
            var title = string.Format(CultureInfo.InvariantCulture, Resources.FindMissingReferenceDialogTitle, fileName);

            string extension = Path.GetExtension(originalFilePath);
            // The filter offers only the missing file's extension: for bracket.dwg it is
            // "(*.dwg)|*.dwg", and a name without an extension gives "(*)|*".
            string filter = $"(*{extension})|*{extension}";

            var filePath = _fileDialogPresenters.ShowOpenFileDialog(false, true, filter, title, _resolveReferenceLocation)?.FirstOrDefault();
            if (filePath == null)
            {
                return null;
            }

            _resolveReferenceLocation = filePath.GetDirectoryName();
            return filePath;
        }
    }
}
