/*
 * Decides what the data explorer pane shows and exposes it through PropertyChanged: a Loading
 * state, a static message, or the properties and thumbnail of a single file. SetSelectionAsync is
 * the entry point, fed by the window's polling and its initial selection. It checks the global
 * controller first, then sorts the selection by drive, item count and item kind. Only for one
 * synced file does it fetch properties and a thumbnail from the drive's remote file system. The
 * current selection reference acts as a token, so a load whose selection was replaced meanwhile
 * drops its result. A global state change replays the stored selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core;
using Melvitia.Core.Utils;
using Melvitia.Core.Drive;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal sealed class ViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private readonly IDriveSelector _driveSelector;
        private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
        private readonly IDataExplorerGlobalController _globalController;
        /// <summary>
        /// The last selection passed to SetSelectionAsync; null before the first one and while a
        /// global state change replays it. It is compared by contents to skip repeated polls and by
        /// reference to spot stale loads.
        /// </summary>
        private IEnumerable<FileSystemPath>? _currentSelection;
        /// <summary>
        /// Kept only so a global state change can replay the selection with the same parent folder.
        /// </summary>
        private FolderPath? _currentParentPath;
        private ViewType _viewType;
        private StaticMessageViewModel _staticMessageViewModel;
        private UdaStaticMessage _staticMessage;

        private PropertyViewModel? _propertyViewModel;

        public ViewModel(IDriveSelector driveSelector, IRemoteFileSystemResolver remoteFileSystemResolver, IDataExplorerGlobalController globalController)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(globalController, nameof(globalController));
            _driveSelector = driveSelector;
            _remoteFileSystemResolver = remoteFileSystemResolver;
            _globalController = globalController;
            var driveName = GetDriveName();
            var message = string.Format(CultureInfo.CurrentCulture, Resources.DataExplorerGettingStartedMessage, driveName);
            // Starts on the getting-started message, which names the mounted drives, before any
            // selection arrives.
            _staticMessageViewModel = new StaticMessageViewModel(Resources.DataExplorerGettingStartedTitle, message, Resources.EmptyStateFirstUse, Resources.DataExplorerGettingStartedDetails);
            _staticMessage = new UdaStaticMessage(StaticMessageKind.GettingStarted, driveName);
            _globalController.ValidStateChanged += GlobalController_StateChanged;
        }

        public StaticMessageViewModel StaticMessageViewModel
        {
            get => _staticMessageViewModel;
            private set
            {
                _staticMessageViewModel = value;
                OnPropertyChanged();
            }
        }

        public UdaStaticMessage StaticMessage
        {
            get => _staticMessage;
            private set
            {
                _staticMessage = value;
                OnPropertyChanged();
            }
        }

        public PropertyViewModel? PropertyViewModel
        {
            get => _propertyViewModel;
            private set
            {
                _propertyViewModel = value;
                OnPropertyChanged();
            }
        }

        public ViewType ViewType
        {
            get => _viewType;
            private set
            {
                _viewType = value;
                OnPropertyChanged();
            }
        }

        public async Task LoadFromInitialSelectionAsync(IReadOnlyList<FileSystemPath> initialSelection)
        {
            // An empty initial list changes nothing, so the getting-started message remains.
            if (initialSelection.Count == 0)
            {
                return;
            }

            try
            {
                var folderPath = ExplorerSelectionPathFilter.GetFilteredFolderPath(Path.GetDirectoryName(initialSelection[0].Value)!);
                // ObjectDisposedException and InvalidOperationException from this load are
                // swallowed below; other exceptions propagate.
                await SetSelectionAsync(folderPath, initialSelection.ToArray());
            }
            catch (Exception ex) when (ex is ObjectDisposedException or InvalidOperationException)
            {
            }
        }

        public async Task SetSelectionAsync(FolderPath? parentPath, IReadOnlyCollection<FileSystemPath> selectedFilesAndFolders)
        {
            // Equal contents, compared element by element in order, mean there is nothing to do;
            // this keeps the one-second poll from reloading. A changed parent folder alone does
            // not count as a change.
            if (_currentSelection is not null && _currentSelection!.SequenceEqual(selectedFilesAndFolders))
            {
                return;
            }

            // Storing the new collection first makes any load still running for an older selection
            // see a different reference and discard its result.
            _currentSelection = selectedFilesAndFolders;
            _currentParentPath = parentPath;
            // Clears the old content and shows Loading before any check; the branches below
            // replace it with a static message or the property view.
            ViewType = ViewType.Loading;
            StaticMessageViewModel = null!;
            // The previous property view is disposed before it is dropped, so its thumbnail stream
            // is released.
            PropertyViewModel?.Dispose();
            PropertyViewModel = null;

            // An invalid global state takes precedence over any selection.
            if (ShowInvalidGlobalState(nameof(SetSelectionAsync)))
            {
                return;
            }

            var driveName = GetDriveName();
            // Example: with no parent folder and an empty selection, no drive is found, so
            // OutsideCone is shown rather than NoSelection.
            var drive = GetDriveAssociatedWithSelection(parentPath, selectedFilesAndFolders);
            if (drive is null)
            {
                var title = string.Format(CultureInfo.CurrentCulture, Resources.DataExplorerOutsideConeTitle, driveName);
                var message = string.Format(CultureInfo.CurrentCulture, Resources.DataExplorerOutsideConeMessage, driveName);
                SetUdaStaticMessage(StaticMessageKind.OutsideCone, driveName);
                SetStaticViewContent(title, message, Resources.Cabinet);
                return;
            }

            // The checks run in this order: no item, several items, one folder, one file; only the
            // last one loads data.
            var count = selectedFilesAndFolders.Count;
            if (count == 0)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.DataExplorerNoSelectionMessage, driveName);
                SetUdaStaticMessage(StaticMessageKind.NoSelection, driveName);
                SetStaticViewContent(Resources.DataExplorerNoSelectionTitle, message, Resources.Cabinet);
                return;
            }

            if (count > 1)
            {
                SetUdaStaticMessage(StaticMessageKind.MultipleSelection);
                SetStaticViewContent(Resources.DataExplorerMultipleSelectionTitle, Resources.DataExplorerMultipleSelectionMessage, Resources.Cabinet);
                return;
            }

            var selectedItem = selectedFilesAndFolders.First();
            // A single selected folder is treated like no selection, since properties are loaded
            // only for files.
            if (selectedItem is FolderPath)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.DataExplorerNoSelectionMessage, driveName);
                SetUdaStaticMessage(StaticMessageKind.NoSelection, driveName);
                SetStaticViewContent(Resources.DataExplorerNoSelectionTitle, message, Resources.Cabinet);
                return;
            }

            await LoadContentFromSelectedFileAsync(drive, selectedItem);
        }

        /// <summary>
        /// True only for paths that start with a letter and a colon: C:\x and d: pass, while a UNC
        /// path, a relative path, null, an empty string or a one-character string fail.
        /// </summary>
        public static bool IsSupportedPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || filePath.Length < 2)
            {
                return false;
            }

            return char.IsLetter(filePath[0]) && filePath[1] == ':';
        }

        private async Task LoadContentFromSelectedFileAsync(IMountedDrive drive, FileSystemPath selectedFile)
        {
            // Captures the selection reference so the result can be dropped after the awaits below
            // if SetSelectionAsync has moved on.
            var selection = _currentSelection;
            var selectedFileInfo = new FileInfo(selectedFile);
            var title = selectedFileInfo.Name;
            var fileObjects = drive.GetFileSystemExtendedInfos([selectedFile]);
            // No extended info is reported as not synced. No await has happened yet, so no
            // staleness check is needed here.
            if (!fileObjects.Any())
            {
                SetUdaStaticMessage(StaticMessageKind.NotSynced);
                SetStaticViewContent(Resources.DataExplorerNotSyncedTitle, Resources.DataExplorerNotSyncedMessage, Resources.HigSystemError);
                return;
            }

            var metadata = fileObjects.First();
            var info = metadata.Value;
            // The remote file system is chosen by the drive's type, so properties and thumbnail
            // come from the service behind that drive.
            var rfs = _remoteFileSystemResolver.GetRemoteFileSystem(drive.Settings.DriveType);

            var itemProperties = new List<PropertyItem>();
            try
            {
                // Only exceptions marked IExpectedException become an error message carrying the
                // exception text; any other exception propagates to the caller.
                var properties = await rfs.GetDataExplorerPropertiesAsync(info.FileId, CancellationToken.None);
                foreach (var item in properties)
                {
                    itemProperties.Add(new PropertyItem(item.Key, item.Value));
                }
            }
            catch (Exception ex) when (ex is Common.Contracts.Interfaces.IExpectedException)
            {
                // A failure for a superseded selection is ignored so it cannot overwrite the newer
                // content.
                if (!ReferenceEquals(selection, _currentSelection))
                {
                    return;
                }

                SetUdaStaticMessage(StaticMessageKind.HttpError, errorMessage: ex.Message);
                SetStaticViewContent(Resources.DataExplorerHttpErrorTitle, ex.Message, Resources.HigSystemError);
                return;
            }

            BitmapSource? thumbnailImage = null;
            try
            {
                // Any failure fetching or decoding the thumbnail is ignored, and the file-type
                // icon is used instead.
                var rawThumbnail = await rfs.GetThumbnailAsync(info.FileId, 512, CancellationToken.None);
                thumbnailImage = LoadImage(rawThumbnail);
            }
            catch
            {
                // Ignored - Drop into default case
            }

            // Also covers an empty or null thumbnail response, for which LoadImage returns null.
            if (thumbnailImage is null)
            {
                var icon = ThumbnailAndIconUtilities.GetIconAsBitmapSource(selectedFileInfo.Extension, ThumbnailAndIconUtilities.IconSize.Large);
                thumbnailImage = icon;
            }

            // A newer selection arrived while loading; its content must not be replaced.
            if (!ReferenceEquals(selection, _currentSelection))
            {
                return;
            }

            SetPropertyViewContent(title, itemProperties, thumbnailImage);
        }

        private IMountedDrive? GetDriveAssociatedWithSelection(FolderPath? parentPath, IReadOnlyCollection<FileSystemPath>? selectedFilesAndFolders)
        {
            // The parent folder decides the drive when it is known; otherwise the deepest path
            // shared by all selected items does.
            if (parentPath is not null)
            {
                return _driveSelector.TryFindDriveByPath(parentPath);
            }

            if (selectedFilesAndFolders!.Count > 0)
            {
                var deepestCommon = DeepestCommonPath.FindDeepestCommonPath(selectedFilesAndFolders);
                return _driveSelector.TryFindDriveByPath(deepestCommon);
            }

            return null;
        }

        public void Dispose()
        {
            _globalController.ValidStateChanged -= GlobalController_StateChanged;
            // The field is cleared directly, so disposal raises no PropertyChanged.
            _propertyViewModel?.Dispose();
            _propertyViewModel = null;
        }


        private void SetStaticViewContent(string title, string message, Bitmap bitmap)
        {
            StaticMessageViewModel = new StaticMessageViewModel(title, message, bitmap);
            // Nulling the property view here does not dispose it; SetSelectionAsync disposes the
            // previous one before this point is reached.
            PropertyViewModel = null;
            ViewType = ViewType.StaticMessageView;
        }

        private void SetUdaStaticMessage(StaticMessageKind kind, string? driveName = null, string? errorMessage = null)
        {
            StaticMessage = new UdaStaticMessage(kind, driveName, errorMessage);
        }

        private void SetPropertyViewContent(string title, IEnumerable<PropertyItem> properties, BitmapSource? thumbnailImage)
        {
            // null! clears the static message for the binding even though the property is declared
            // non-null.
            StaticMessageViewModel = null!;
            PropertyViewModel = new PropertyViewModel(title, properties, thumbnailImage);
            ViewType = ViewType.PropertyView;
        }

        private string GetDriveName()
        {
            // Example: no mounted drives gives the short product name, one drive gives its own
            // name, and drives A, B and C give their names joined with the MultiWordOrSeparator
            // resource.
            var mountedDrives = _driveSelector.GetMountedDrives().ToArray();
            if (mountedDrives.Length == 0)
            {
                return Resources.ProductNameShort;
            }

            if (mountedDrives.Length == 1)
            {
                return mountedDrives[0].Settings.Name;
            }

            return string.Join(Resources.MultiWordOrSeparator, mountedDrives.Select(d => d.Settings.Name));
        }

        private static BitmapImage? LoadImage(byte[]? imageData)
        {
            if (imageData == null || imageData.Length == 0)
            {
                return null;
            }

            var bitmapImage = new BitmapImage();
            using (var stream = new MemoryStream(imageData))
            {
                stream.Position = 0;
                bitmapImage.BeginInit();
                bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole stream during EndInit, which is why the MemoryStream
                // can be disposed when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.UriSource = null;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
            }

            // Freezing makes the image read-only and usable from other threads.
            bitmapImage.Freeze();
            return bitmapImage;
        }

        private void GlobalController_StateChanged(object? sender, EventArgs e)
        {
            if (_currentSelection is null)
            {
                // No selection has arrived yet; the getting-started message stays unless the
                // global state is invalid.
                ShowInitialContent();
                return;
            }

            // Copies the selection and clears the field so the equality check in SetSelectionAsync
            // cannot skip the replay.
            var currentSelection = _currentSelection.ToImmutableArray();
            _currentSelection = null;
            // The replay's task is not awaited; the event handler returns while it runs.
            SetSelectionAsync(_currentParentPath, currentSelection);
        }

        /// <summary>
        /// Shows the global state's message when that state is invalid, and says whether it did.
        /// </summary>
        private bool ShowInvalidGlobalState(string caller)
        {
            if (_globalController.IsValid)
            {
                return false;
            }

            // For the controller in this program, IsValid and GetInvalidStateDetails test the same
            // two conditions, so details come back whenever IsValid is false at the time of both
            // calls.
            var invalidDetail = _globalController.GetInvalidStateDetails()
                .GetNonNullOrThrow(nameof(InvalidStateDetails), caller);
            SetUdaStaticMessage(StaticMessageKind.InvalidGlobalState);
            SetStaticViewContent(invalidDetail.Title, invalidDetail.Message, invalidDetail.Bitmap);
            return true;
        }

        private void ShowInitialContent()
        {
            if (ShowInvalidGlobalState(nameof(GlobalController_StateChanged)))
            {
                return;
            }

            // Shows the same content set in the constructor again once the global state is valid.
            var driveName = GetDriveName();
            var message = string.Format(CultureInfo.CurrentCulture, Resources.DataExplorerGettingStartedMessage, driveName);
            SetUdaStaticMessage(StaticMessageKind.GettingStarted, driveName);
            StaticMessageViewModel = new StaticMessageViewModel(Resources.DataExplorerGettingStartedTitle, message, Resources.EmptyStateFirstUse, Resources.DataExplorerGettingStartedDetails);
            ViewType = ViewType.StaticMessageView;
        }

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
