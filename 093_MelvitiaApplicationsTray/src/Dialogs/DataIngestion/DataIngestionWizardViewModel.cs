/*
 * View model behind the data ingestion wizard: it validates a local source selection, expands it
 * into a data ingestion model on a background thread, validates a cloud destination folder, and
 * runs the upload with progress reporting. During expansion State moves Initial → Loading →
 * Loaded, or back to Initial. During upload it moves Loaded → Copying → Loaded, each time through
 * ChangeStateBeforeAndAfterAsyncAction. Upload is enabled only while a non-empty local location
 * and a non-blank destination are both set. One CancellationTokenSource is shared by expansion and
 * upload, and Cancel triggers it before asking the view to close. Expected failures are raised as
 * events for the view to display.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Core.DataIngestion;
using Melvitia.Wpf;
using Melvitia.Wpf.Commands;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Display;
using Melvitia.Common.Utilities.ExtensionMethods;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Melvitia.Applications.Tray.Properties;
using System.Collections.Immutable;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DataIngestionWizardViewModel : NotifyPropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Initial means no usable local data; Loading covers expansion; Loaded follows a non-empty
        /// expansion or any upload attempt; Copying covers the upload.
        /// </summary>
        public enum WorkflowState
        {
            Initial,
            Loading,
            Loaded,
            Copying
        }

        /// <summary>
        /// Carries the outcome handed to OnRequestClose: true only after an uncancelled upload,
        /// false when Cancel is used.
        /// </summary>
        public class ResultEventArgs : EventArgs
        {
            public ResultEventArgs(bool result)
            {
                Result = result;
            }

            public bool Result { get; }
        }

        private readonly IDataIngestionModelCreator _dataIngestionModelCreator;
        private readonly IDataIngestionLocationValidator _locationValidator;
        /// <summary>
        /// A single source serves the whole lifetime of the view model. Once cancelled it stays
        /// cancelled, so any later expansion or upload sees a cancelled token.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private CancellationToken CancellationToken => _cancellationTokenSource.Token;

        private WorkflowState _workflowState;
        public WorkflowState State
        {
            get => _workflowState;
            private set => SetField(ref _workflowState, value);
        }

        private string _progressText = string.Empty;
        public string ProgressText
        {
            get => _progressText;
            private set => SetField(ref _progressText, value);
        }

        private int _progressValue;
        public int ProgressValue
        {
            get => _progressValue;
            private set => SetField(ref _progressValue, value);
        }

        private string _numberOfFilesAndFoldersSummary = string.Empty;
        /// <summary>
        /// Starts as a default LocalDataLocation rather than null, so IsUploadCommandEnabled can
        /// dereference it before any selection.
        /// </summary>
        private LocalDataLocation _localDataLocation = new LocalDataLocation();
        private string _cloudDestinationFolderPath = "";

        public LocalDataLocation LocalDataLocation
        {
            get => _localDataLocation;
            private set
            {
                SetField(ref _localDataLocation, value);
                // Whether Upload is available depends on this value, so the command is asked to
                // re-evaluate after each change.
                UploadCommand.RaiseCanExecuteChanged();
            }
        }

        public string CloudDestinationFolderPath
        {
            get => _cloudDestinationFolderPath;
            private set
            {
                SetField(ref _cloudDestinationFolderPath, value);
                // Same re-evaluation as for LocalDataLocation, since the destination is the other
                // half of the enable rule.
                UploadCommand.RaiseCanExecuteChanged();
            }
        }

        public string NumberOfFilesAndFolderSummary
        {
            get => _numberOfFilesAndFoldersSummary;
            private set => SetField(ref _numberOfFilesAndFoldersSummary, value);
        }

        private int _numberOfFilesAndFolders;
        public int NumberOfFilesAndFolders
        {
            get => _numberOfFilesAndFolders;
            private set => SetField(ref _numberOfFilesAndFolders, value);
        }

        private IDataIngestionModel _model;
        /// <summary>
        /// This is null until a model exists. Because it is derived from _model, its change is
        /// announced by hand in ExpandLocalDataSetAsync.
        /// </summary>
        public IEnumerable<FileSystemPath> ExpandedSourcePaths => _model?.ExpandedSourcePaths;

        public DataIngestionWizardViewModel(IDataIngestionModelCreator dataIngestionModelCreator, IDataIngestionLocationValidator locationValidator,
            IShowUrlCommandFactory showUrlCommandFactory)
        {
            Check.IsNotNull(dataIngestionModelCreator, nameof(dataIngestionModelCreator));
            Check.IsNotNull(locationValidator, nameof(locationValidator));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            _dataIngestionModelCreator = dataIngestionModelCreator;
            _locationValidator = locationValidator;

            LearnMoreCommand = showUrlCommandFactory.Create("https://help.docs.example/view/CONNECT/{0}/?guid=Upload_Files_References_Docs_Connector");
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            // ExecuteCancelCommand reads this command's IsExecuting flag to tell whether an upload
            // is running.
            UploadCommand = new NonConcurrentAsyncCommand(ExecuteUploadCommandAsync, IsUploadCommandEnabled);
            NumberOfFilesAndFolders = 0;
            State = WorkflowState.Initial;
        }

        public Task SetLocalDataLocationsAsync(IEnumerable<FileSystemPath> paths)
        {
            Check.IsNotNull(paths, nameof(paths));
            try
            {
                // Cancellation of the expansion is swallowed here. A PathTooLongException from
                // validation or expansion is handled inside the implementation.
                return SetLocalDataLocationImplAsync(paths).IgnoreCancellationException();
            }
            catch (PathTooLongException pathTooLongException)
            {
                ReportLongPathError(pathTooLongException.Message);
                return Task.CompletedTask;
            }
        }

        private async Task SetLocalDataLocationImplAsync(IEnumerable<FileSystemPath> paths)
        {
            try
            {
                // Validation runs before any expansion. On failure its message goes to
                // LocationSelectedErrorEncountered and the previous LocalDataLocation is kept.
                LocationValidationResult validationResult = _locationValidator.ValidateSourceWithMessage(paths);
                if (!validationResult.IsValidLocation)
                {
                    ReportLocationSelectionError(validationResult.ErrorContent);
                    return;
                }

                await ExpandLocalDataSetAsync(paths);
                // An empty or missing model clears LocalDataLocation, so Upload is disabled.
                if (_model?.IsEmpty ?? true)
                {
                    LocalDataLocation = new LocalDataLocation();
                    return;
                }
                // Only a non-empty model stores the selected paths, and together with a
                // destination that enables Upload.
                LocalDataLocation = new LocalDataLocation(paths);
            }
            catch (LocalReferenceGatheringException exception)
            {
                // Gathering failures and long-path failures become error events; any other
                // exception propagates out of this task.
                ReportLocationSelectionError(exception.Message);
            }
            catch (PathTooLongException exception)
            {
                ReportLongPathError(exception.Message);
            }
        }

        private void ReportLocationSelectionError(string errorMessage)
        {
            LocationSelectedErrorEncountered?.Invoke(errorMessage);
        }

        private void ReportLongPathError(string errorMessage)
        {
            LongPathErrorEncountered?.Invoke(errorMessage);
        }

        public void SetCloudDestinationLocation(FolderPath cloudDestinationFolderPath)
        {
            Check.IsNotNull(cloudDestinationFolderPath, nameof(cloudDestinationFolderPath));

            // An invalid destination whose ErrorContent is null is dropped silently, and the
            // previous destination stays in place.
            LocationValidationResult validationResult = _locationValidator.ValidateDestinationWithMessage(cloudDestinationFolderPath);
            if (validationResult.IsValidLocation)
            {
                // The path is stored in its string form via FileSystemPath; TryExecuteUpload
                // converts it back with ToFolderPath.
                CloudDestinationFolderPath = (string)(FileSystemPath)cloudDestinationFolderPath;
            }
            else if (validationResult.ErrorContent != null)
            {
                LocationSelectedErrorEncountered?.Invoke(validationResult.ErrorContent);
            }
        }

        private void RequestClose(bool didUploadFinish)
        {
            OnRequestClose?.Invoke(this, new ResultEventArgs(didUploadFinish));
        }

        private void UpdateNumberOfFilesAndFoldersSummary()
        {
            string resultString = "";

            // Zero items gives an empty summary, and one item uses the singular resource with no
            // argument. For example, 7 items formats the plural resource with 7.
            if (NumberOfFilesAndFolders == 1)
            {
                resultString = string.Format(CultureInfo.CurrentCulture, Properties.Resources.SingleFileAndFolderSummary);
            }
            else if (NumberOfFilesAndFolders > 1)
            {
                resultString = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MultipleFilesAndFoldersSummary, NumberOfFilesAndFolders);
            }
            NumberOfFilesAndFolderSummary = resultString;
        }

        private void ExecuteCancelCommand()
        {
            // IsExecuting is read before Cancel, so the cancelled-upload notice depends on whether
            // an upload was running at the moment Cancel was pressed.
            bool wasUploadInProgress = UploadCommand.IsExecuting;
            _cancellationTokenSource.Cancel();
            if (wasUploadInProgress)
            {
                UploadInProgressCancelled?.Invoke();
            }

            // The window is asked to close with false whether or not anything was running.
            RequestClose(false);
        }

        private Task ExecuteUploadCommandAsync()
        {
            // State is Copying while the upload runs and Loaded afterwards, whatever the outcome.
            return ChangeStateBeforeAndAfterAsyncAction(WorkflowState.Copying, () => WorkflowState.Loaded, TryExecuteUpload);
        }

        private async Task TryExecuteUpload()
        {
            // Progress<T> captures the synchronization context current at construction, so
            // OnUploadProgressChanged runs there rather than on the Task.Run thread. The handler
            // is removed in finally.
            var progress = new Progress<DriveDataSetProgress>();
            progress.ProgressChanged += OnUploadProgressChanged;

            FolderPath destinationFolderPath = CloudDestinationFolderPath.ToFolderPath();

            try
            {
                (bool didSucceed, IEnumerable<FilePath> failedReferenceUpdates) = await Task.Run(() => ExecuteUpload(destinationFolderPath, progress)).ConfigureAwait(continueOnCapturedContext: true);
                // Reference failures are reported even when the upload succeeded. A cancelled
                // upload returns an empty list, so nothing is reported then.
                if (failedReferenceUpdates.Any())
                {
                    ReferenceFixingErrorsEncountered?.Invoke(failedReferenceUpdates);
                }
                // A cancelled upload returns false and does not request a close here, because
                // ExecuteCancelCommand already did.
                if (didSucceed)
                {
                    RequestClose(true);
                }
            }
            catch (Exception ex) when (ReportCopyingItemsErrorEncounteredForExpectedExceptions(ex))
            {
                // Swallow expected exceptions, report it into the UI so the user is notified
            }
            finally {
                progress.ProgressChanged -= OnUploadProgressChanged;
            }
        }

        /// <summary>
        /// This method is used as an exception filter. It reports mapped exceptions as a side
        /// effect and returns true so the catch swallows them; unmapped exceptions return false and
        /// propagate with their stack intact.
        /// </summary>
        private bool ReportCopyingItemsErrorEncounteredForExpectedExceptions(Exception ex)
        {
            string errorMessage = GetErrorMessageForExpectedExceptionsDuringUpload(ex);
            if (errorMessage == null)
            {
                return false;
            }

            CopyingItemsErrorEncountered?.Invoke(errorMessage);
            return true;
        }

        private static string GetErrorMessageForExpectedExceptionsDuringUpload(Exception ex)
        {
            // FileNotFoundException, PathTooLongException and DirectoryNotFoundException all
            // derive from IOException, so they are matched before the IOException case. The first
            // two get specific text, and DirectoryNotFoundException falls into the generic
            // message.
            switch (ex)
            {
                case FileNotFoundException fileNotFound:
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.DataIngestionUploadError_FileNotFound, fileNotFound.FileName);
                case PathTooLongException _:
                    return Resources.DataIngestionUploadError_PathTooLong;
                case UnauthorizedAccessException _:
                    return Properties.Resources.DataIngestionUploadError_UnauthorizedAccess;
                case DirectoryNotFoundException _:
                case NotSupportedException _:
                case IOException _:
                    return Tray.Properties.Resources.DataIngestionUploadError_Generic;
                // Null tells the filter that the exception is not expected, so it propagates to
                // the caller.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The tuple holds whether the upload completed and the files
        /// whose references failed to update.
        /// </summary>
        private (bool, IEnumerable<FilePath>) ExecuteUpload(FolderPath destinationPath, IProgress<DriveDataSetProgress> progress)
        {
            ExceptionUtils.GetNonNullOrThrow(_model, nameof(_model), nameof(ExecuteUpload));
            try
            {
                AddToDriveResults dataSetStatistics = _model.AddToDrive(destinationPath, progress, CancellationToken);
                return (true, dataSetStatistics.FailedReferenceUpdates);
            }
            catch (OperationCanceledException)
            {
                // Cancellation becomes (false, empty) instead of an exception, so TryExecuteUpload
                // neither reports reference failures nor requests a close.
                return (false, Enumerable.Empty<FilePath>());
            }
        }

        private void OnUploadProgressChanged(object sender, DriveDataSetProgress e)
        {
            UpdateUploadProgress(e.NumberOfFinishedBytes, e.TotalBytes);
        }

        private void UpdateUploadProgress(long bytesFinished, long totalBytes)
        {
            // Integer percentage in long arithmetic: for example, 512 of 2048 bytes gives 51200 /
            // 2048 = 25. A zero total gives 0 instead of dividing by zero.
            long progressPercentage = totalBytes > 0 ? bytesFinished * 100 / totalBytes : 0;

            var fileSizeFormatProvider = new FileSizeFormatProvider();

            // Both byte counts are formatted through FileSizeFormatProvider before they are placed
            // into the progress resource.
            string formattedBytesFinished = string.Format(fileSizeFormatProvider, "{0}", bytesFinished);
            string formattedTotalBytes = string.Format(fileSizeFormatProvider, "{0}", totalBytes);

            string formattedText = string.Format(CultureInfo.CurrentCulture, Tray.Properties.Resources.DataIngestionProgress, formattedBytesFinished, formattedTotalBytes);

            ProgressValue = (int) progressPercentage;
            ProgressText = formattedText;
        }

        private bool IsUploadCommandEnabled()
        {
            // True only when the local location holds at least one item and the destination is not
            // blank; both property setters re-query this.
            return LocalDataLocation.FilesAndFolders.Any() && !string.IsNullOrWhiteSpace(CloudDestinationFolderPath);
        }

        private Task ExpandLocalDataSetAsync(IEnumerable<FileSystemPath> sourcePaths)
        {
            // The after-state lambda is evaluated in the finally of
            // ChangeStateBeforeAndAfterAsyncAction, so it sees the newly assigned model. It gives
            // Initial for a missing or empty model and Loaded otherwise.
            return ChangeStateBeforeAndAfterAsyncAction(WorkflowState.Loading, () => (_model?.IsEmpty ?? true) ? WorkflowState.Initial : WorkflowState.Loaded, async () =>
             {
                 // The model is built on the thread pool with the shared token. This await has no
                 // ConfigureAwait, so the property changes that follow resume on the captured
                 // context.
                 IDataIngestionModel model = await Task.Run(() => _dataIngestionModelCreator.CreateDataIngestionModel(sourcePaths, CancellationToken));
                 _model = model;
                 // An empty model skips the error report and leaves the count and summary as they
                 // were.
                 if (_model.IsEmpty)
                 {
                     return;
                 }

                 ReportExpandSourceFilesErrors(_model.ExpandSourcePathsLocalizedErrors);
                 // The count is the number of expanded paths, which the dialog later shows in its
                 // follow-up summary.
                 NumberOfFilesAndFolders = ExpandedSourcePaths.Count();
                 UpdateNumberOfFilesAndFoldersSummary();
                 // ExpandedSourcePaths has no setter, so its change is announced by hand after
                 // _model is replaced.
                 InvokePropertyChangedEvent(nameof(ExpandedSourcePaths));
             });
        }

        private void ReportExpandSourceFilesErrors(IEnumerable<string> errors)
        {
            // An empty error list raises no event, so the dialog shows a warning only when there
            // is something to list.
            if (!errors.Any())
            {
                return;
            }

            ExpandDataSetErrorsEncountered?.Invoke(errors);
        }

        /// <summary>
        /// Each event is raised with ?., so having no subscriber is allowed; the dialog's handlers
        /// show message boxes or close the window.
        /// </summary>
        public event EventHandler<ResultEventArgs> OnRequestClose;
        public event Action<string> LocationSelectedErrorEncountered;
        public event Action<string> CopyingItemsErrorEncountered;
        public event Action<IEnumerable<string>> ExpandDataSetErrorsEncountered;
        public event Action<IEnumerable<FilePath>> ReferenceFixingErrorsEncountered;
        public event Action<string> LongPathErrorEncountered;

        public event Action UploadInProgressCancelled;

        public ICommand LearnMoreCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public NonConcurrentAsyncCommand UploadCommand { get; }

        /// <summary>
        /// Releases the shared cancellation source; the dialog calls this after it has closed.
        /// </summary>
        public void Dispose()
        {
            _cancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Sets State to before, awaits the action, and always ends with after(). Because the
        /// finally runs after the catch, after() also overrides the restored previous state when
        /// the action throws, and the exception is then rethrown. For example, a failed expansion
        /// goes Loaded → Loading → Loaded → after().
        /// </summary>
        private async Task ChangeStateBeforeAndAfterAsyncAction(WorkflowState before, Func<WorkflowState> after, Func<Task> actionAsync)
        {
            WorkflowState previousState = State;
            State = before;
            try
            {
                await actionAsync().ConfigureAwait(false);
            }
            catch
            {
                State = previousState;
                throw;
            }
            finally
            {
                State = after();
            }
        }
    }
}
