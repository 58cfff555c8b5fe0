/*
 * WPF window code-behind for the data ingestion wizard: it binds to a
 * DataIngestionWizardViewModel, forwards user input to it, and turns its events into message
 * boxes. Drops and the two browse buttons feed paths to SetLocalDataLocationsAsync and
 * SetCloudDestinationLocation, with file pickers supplied by the injected
 * IDataIngestionFileDialogPresenters. The view model closes the window by raising OnRequestClose,
 * which sets DialogResult. On close the handlers are detached, a follow-up summary may be shown,
 * and the view model is disposed, so the window ends the view model's lifetime.
 */
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Melvitia.Applications.Tray.Properties;
using System;
using System.Globalization;
using Melvitia.Common.Utilities.ExtensionMethods;
using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal partial class DataIngestionWizardDialog : Window
    {
        private readonly IDataIngestionFileDialogPresenters _fileDialogPresenters;
        private readonly DataIngestionWizardViewModel _viewModel;

        /// <summary>
        /// DataContext is set and events are hooked before InitializeComponent, so the bindings the
        /// XAML creates find the view model as the elements are built.
        /// </summary>
        internal DataIngestionWizardDialog(DataIngestionWizardViewModel viewModel, IDataIngestionFileDialogPresenters fileDialogPresenters)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));
            Check.IsNotNull(fileDialogPresenters, nameof(fileDialogPresenters));

            _fileDialogPresenters = fileDialogPresenters;
            _viewModel = viewModel;

            DataContext = _viewModel;
            SubscribeViewModelEvents();

            InitializeComponent();
        }

        /// <summary>
        /// Every handler attached here is detached in UnsubscribeViewModelEvents, and the two lists
        /// must stay in step. Three error events share OnGenericErrorEncountered.
        /// </summary>
        private void SubscribeViewModelEvents()
        {
            _viewModel.OnRequestClose += OnRequestClose;
            _viewModel.UploadInProgressCancelled += OnUploadInProgressCancelled;
            _viewModel.CopyingItemsErrorEncountered += OnGenericErrorEncountered;
            _viewModel.LocationSelectedErrorEncountered += OnGenericErrorEncountered;
            _viewModel.ExpandDataSetErrorsEncountered += OnExpandDataSetErrorsEncountered;
            _viewModel.ReferenceFixingErrorsEncountered += OnReferenceFixingErrorsEncountered;
            _viewModel.LongPathErrorEncountered += OnGenericErrorEncountered;
        }

        private void UnsubscribeViewModelEvents()
        {
            _viewModel.OnRequestClose -= OnRequestClose;
            _viewModel.UploadInProgressCancelled -= OnUploadInProgressCancelled;
            _viewModel.CopyingItemsErrorEncountered -= OnGenericErrorEncountered;
            _viewModel.LocationSelectedErrorEncountered -= OnGenericErrorEncountered;
            _viewModel.ExpandDataSetErrorsEncountered -= OnExpandDataSetErrorsEncountered;
            _viewModel.ReferenceFixingErrorsEncountered -= OnReferenceFixingErrorsEncountered;
            _viewModel.LongPathErrorEncountered -= OnGenericErrorEncountered;
        }

        /// <summary>
        /// Shows one error string in a modal box owned by this window; it serves copy, location and
        /// long-path errors.
        /// </summary>
        private void OnGenericErrorEncountered(string error)
        {
            string messageBoxTitle = Tray.Properties.Resources.GenericMessageBoxError;
            System.Windows.MessageBox.Show(this, error, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void OnExpandDataSetErrorsEncountered(IEnumerable<string> errors)
        {
            // The sequence is enumerated twice, once here to count and once by Take, so the total
            // includes entries beyond the displayed ones.
            int totalNumberOfErrors = errors.Count();

            var displayedErrorsMaxCount = 20;
            IEnumerable<string> errorsToDisplay = errors.Take(displayedErrorsMaxCount);
            var errorTextToDisplay = new StringBuilder(string.Join(Environment.NewLine, errorsToDisplay));
            
            // With 25 errors, the first 20 are joined by newlines. A line break then ends the last
            // one, and the overflow resource is formatted with 5 on its own line.
            if (totalNumberOfErrors > displayedErrorsMaxCount)
            {
                var moreNotShownFormatString = Melvitia.Applications.Tray.Properties.Resources.MoreErrorsNotShown;
                int numberErrorsNotShown = totalNumberOfErrors - displayedErrorsMaxCount;
                string moreErrorsText = string.Format(CultureInfo.CurrentCulture, moreNotShownFormatString, numberErrorsNotShown);
                errorTextToDisplay.AppendLine();
                errorTextToDisplay.AppendLine(moreErrorsText);
            }

            // The whole error block, including any overflow line, is inserted into the format
            // resource as its first argument.
            string message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.DataIngestionWizardExpandDataSetErrorsFormatText, errorTextToDisplay);
            string caption = Tray.Properties.Resources.Warning;
            System.Windows.MessageBox.Show(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void OnReferenceFixingErrorsEncountered(IEnumerable<FilePath> failedReferenceUpdates)
        {
            var builder = new StringBuilder();
            builder.AppendLine(Tray.Properties.Resources.DataIngestionWizardFailedReferenceUpdates);
            // Each failed path becomes its own bulleted, quoted line under the heading; an empty
            // sequence shows only the heading.
            foreach (FilePath failedFilePathUpdate in failedReferenceUpdates)
            {
                builder.AppendLine($"· \"{failedFilePathUpdate.Value}\"");
            }

            string messageText = builder.ToString();
            string messageCaption = Tray.Properties.Resources.Warning;
            System.Windows.MessageBox.Show(this, messageText, messageCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The view model raises this only when Cancel is pressed while an upload is running.
        /// </summary>
        private void OnUploadInProgressCancelled()
        {
            string messageText = Tray.Properties.Resources.DataIngestionWizardUploadCancelledText;
            string messageCaption = Tray.Properties.Resources.DataIngestionWizardUploadCancelledCaption;
            System.Windows.MessageBox.Show(this, messageText, messageCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The view model passes true only after an upload that completed without cancellation, and
        /// false when Cancel is used.
        /// </summary>
        private void OnRequestClose(object sender, DataIngestionWizardViewModel.ResultEventArgs resultArgs)
        {
            CloseDialog(resultArgs.Result);
        }

        private void CloseDialog(bool dialogResult)
        {
            // DialogResult is set before Close so that DisplayFollowupSummary can read it in
            // OnClosed.
            DialogResult = dialogResult;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Handlers are detached first so that no view model event reaches a closed window. The
            // summary reads NumberOfFilesAndFolders before Dispose releases the view model's
            // cancellation source.
            UnsubscribeViewModelEvents();
            base.OnClosed(e);
            DisplayFollowupSummary();
            _viewModel.Dispose();
        }

        private void DisplayFollowupSummary()
        {
            int numberOfFilesAndFoldersUploaded = _viewModel.NumberOfFilesAndFolders;

            // Nothing is shown when the result is not true (a null result counts as false) or when
            // nothing was counted. For example, cancelling gives false and returns here.
            if (!DialogResult.GetValueOrDefault() || numberOfFilesAndFoldersUploaded <= 0)
            {
                return;
            }

            // This count is formatted with InvariantCulture, unlike the CurrentCulture formatting
            // used elsewhere in the window.
            string infoText = string.Format(CultureInfo.InvariantCulture, Properties.Resources.DataIngestionFollupUpSummary, numberOfFilesAndFoldersUploaded);

            // The follow-up box has a title, a subtitle with the count and an updating-status
            // icon, detail text, and an OK button that closes itself after five seconds.
            new MessageBoxBuilder()
                .AddTitle(Tray.Properties.Resources.DataIngestionFollowUpTitle)
                .AddSubTitle(infoText, options => options.SetIcon(Properties.Resources.Status___Updating))
                .AddText(Tray.Properties.Resources.DataIngestionFollupUpDetails)
                .AddOkButton(options => options.SetAutoClose(TimeSpan.FromSeconds(5)))
                .Build()
                .Show();
        }

        private async void DropArea_Drop(object sender, DragEventArgs e)
        {
            // Only file-drop data that arrives as a string array is used; any other drop payload
            // is ignored.
            if (!(e.Data.GetData(DataFormats.FileDrop) is string[] droppedData))
            {
                return;
            }

            await _viewModel.SetLocalDataLocationsAsync(droppedData.ToFileSystemPaths());
        }

        private async void BrowseForLocalDataButton_Click(object sender, RoutedEventArgs e)
        {
            IEnumerable<FilePath> localSourcePaths = _fileDialogPresenters.ShowSourceSelectionDialog();

            // A null result from the presenter leaves the current selection unchanged.
            if (localSourcePaths == null)
            {
                return;
            }

            await _viewModel.SetLocalDataLocationsAsync(localSourcePaths);
        }

        private void BrowseForCloudDestinationButton_Click(object sender, RoutedEventArgs e)
        {
            FolderPath destinationFolderPath = _fileDialogPresenters.ShowDestinationSelectionDialog();
            // A null result leaves the current destination unchanged.
            if (destinationFolderPath == null)
            {
                return;
            }

            // Validation happens inside the view model. An invalid folder raises an error event
            // instead of updating the path.
            _viewModel.SetCloudDestinationLocation(destinationFolderPath);
        }
    }
}
