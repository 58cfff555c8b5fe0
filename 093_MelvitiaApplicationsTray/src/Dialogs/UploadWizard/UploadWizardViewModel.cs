/*
 * Drives the upload wizard, with one page item per descriptor. SelectedIndex picks the current
 * page, and the navigation and status properties read through to it. Page view models report
 * errors, status text changes and completion changes through events that this class turns into
 * message boxes and property change notifications. Finish runs the upload on a pool thread, raises
 * UploadCompleted, and shows a summary or an error box. One CancellationTokenSource is shared by
 * every page and the upload. CancelCommand cancels it and Dispose releases it, in that order when
 * the window closes.
 */
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Wpf;
using Melvitia.Wpf.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class UploadWizardViewModel : NotifyPropertyChangedBase, IDisposable
    {
        private readonly IUploadDataModel _uploadDataModel;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        /// <summary>
        /// Its token goes to every page item and to AddToDrive, so one Cancel reaches all of them.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private int _selectedIndex;
        public event Action<UploadCompletedEventArgs>? UploadCompleted;
        
        public UploadWizardViewModel(
            IInitialData initialData,
            IUploadDataModel uploadDataModel,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IReadOnlyCollection<IPageDescriptor> pageDescriptors)
        {
            Check.IsNotNull(uploadDataModel, nameof(uploadDataModel));
            Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));
            Check.IsNotNull(pageDescriptors, nameof(pageDescriptors));
            _uploadDataModel = uploadDataModel;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            PageTemplateSelector = new PageDataTemplateSelector();
            // Subscribing before the page items are built means any page view model a descriptor
            // creates afterwards, including during CreatePageItems, gets the error, status and
            // completion handlers.
            SubscribeToPageViewModelEvents(pageDescriptors);
            PageItems = CreatePageItems(pageDescriptors, initialData, uploadDataModel, _cancellationTokenSource.Token);
            
            NextCommand = new DelegateCommand<CancelEventArgs>(NextButtonCommandClicked);
            FinishCommand = new NonConcurrentAsyncCommand(ExecuteUploadCommandAsync);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
        }       

        /// <summary>
        /// SelectedIndex starts at 0, and its setter does nothing for an unchanged value. The first
        /// page is therefore entered only through this call.
        /// </summary>
        public void OnLoaded() => SelectedPageViewModel.OnPageEntered();

        public PageDataTemplateSelector PageTemplateSelector { get; }
        public IReadOnlyList<IPageItem> PageItems { get; }
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // Setting the current index again raises nothing and does not re-enter the page.
                if (!SetField(ref _selectedIndex, value))
                {
                    return;
                }

                InvokePropertyChangedForPageNavigation();
                InvokePropertyChangedForStatusText();
                // The new page is entered after its navigation and status values have been
                // announced.
                SelectedPageViewModel.OnPageEntered();
            }
        }

        public bool IsStatusTextVisible => !string.IsNullOrEmpty(StatusText);
        public string StatusText => SelectedPageViewModel.GetStatusText();

        public bool AllowNext => SelectedPageItem.AllowNext;

        public bool AllowFinish => SelectedPageItem.AllowFinish;


        public ICommand NextCommand { get; }
        public NonConcurrentAsyncCommand FinishCommand { get; }
        public DelegateCommand CancelCommand { get; }

        private async Task ExecuteUploadCommandAsync()
        {
            AddToDriveResults? addToDriveResults = null;
            try
            {
                // AddToDrive runs off the UI thread with a null first argument and the shared
                // token.
                addToDriveResults = await Task.Run(() => _uploadDataModel.AddToDrive(null, _cancellationTokenSource.Token));
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is PathTooLongException || ex is UnauthorizedAccessException || ex is DirectoryNotFoundException || ex is NotSupportedException || ex is IOException)
            {
                // FileNotFound, PathTooLong and DirectoryNotFound exceptions derive from
                // IOException, so the filter catches IO errors plus UnauthorizedAccess and
                // NotSupported. Anything else, such as OperationCanceledException, propagates. The
                // modal error box closes before the finally block runs.
                PopupErrorMessageBox(ex);
                return;
            }
            finally
            {
                // Runs on success, on a caught error and on a propagating exception alike. After a
                // failure, the results are still null when UploadCompleted fires.
                var uploadCompletedEventArgs = new UploadCompletedEventArgs(addToDriveResults, _uploadDataModel);
                UploadCompleted?.Invoke(uploadCompletedEventArgs);
            }

            // Reached only when AddToDrive returned normally.
            PopupSummaryMessageBox();
        }
                
        private void ExecuteCancelCommand()
        {
            _cancellationTokenSource.Cancel();
        }

        private void PopupSummaryMessageBox()
        {
            // NumOfIncludedFiles fills the resource's format placeholder, using invariant culture.
            string followUpSummary = string.Format(
                CultureInfo.InvariantCulture,
                Resources.UploadWizardFollowUpSummary,
                _uploadDataModel.NumOfIncludedFiles);

            _messageBoxBuilderFactory.Create()
                .AddTitle(Resources.DataIngestionFollowUpTitle)
                .AddSubTitle(followUpSummary, options =>
                {
                    options.SetIcon(Resources.Status___Updating);
                })
                .AddText(Resources.DataIngestionFollupUpDetails)
                .AddOkButton(options => options.SetAutoClose(TimeSpan.FromSeconds(5)))
                .Build()
                .Show();
        }

        /// <summary>
        /// Handler for page view models' ErrorEncountered events.
        /// </summary>
        private void PopupErrorMessageBox(object? sender, ErrorEncounteredEventArgs args)
        {
            PopupErrorMessageBox(args.Title, args.Message);
        }

        private void PopupErrorMessageBox(string title, string message)
        {
            _messageBoxBuilderFactory.Create()
                .AddTitle(title, options =>
                {
                    options.SetIcon(Resources.Status___Error);
                })
                .AddText(message)
                .AddOkButton()
                .Build()
                .ShowDialog();
        }

        /// <summary>
        /// Picks the title and message by exception type. A missing file shows its file name
        /// through a format resource, and a too-long path shows the exception's own message. Access
        /// denial uses fixed resources. Every other type, including DirectoryNotFoundException and
        /// NotSupportedException, gets the generic pair.
        /// </summary>
        private void PopupErrorMessageBox(Exception e)
        {
            (var title, var message) = e switch
            {
                FileNotFoundException exception => (Resources.UploadErrorTitleOfFileNotFoundException,
                    string.Format(CultureInfo.InvariantCulture, Resources.UploadErrorMessageOfFileNotFoundException, exception.FileName)),

                PathTooLongException => (Resources.UploadErrorTitleOfPathTooLongException, e.Message),

                UnauthorizedAccessException => (Resources.UploadErrorTitleOfUnauthorizedAccessException, Resources.UploadErrorMessageOfUnauthorizedAccessException),
                _ => (Resources.UploadErrorTitleOfGenericException, Resources.UploadErrorMessageOfGenericException)
            };

            PopupErrorMessageBox(title, message);
        }

        private void NextButtonCommandClicked(CancelEventArgs e)
        {
            // When the page refuses to complete, the args are flagged cancelled so the move to the
            // next page can be stopped.
            if (!SelectedPageViewModel.OnPageCompleting())
            {
                e.Cancel = true;
            }
        }

        private static IReadOnlyList<IPageItem> CreatePageItems(
            IReadOnlyCollection<IPageDescriptor> pageItemDescriptors,
            IInitialData initialData,
            IUploadDataModel uploadDataModel,
            CancellationToken ct)
        {
            int numOfPageItemDescriptors = pageItemDescriptors.Count;
            // Select is lazy; copying into the list creates every page item exactly once, in
            // descriptor order. With three descriptors, the steps are "1" to "3", index 0 is first
            // and index 2 is last.
            IEnumerable<IPageItem> result = pageItemDescriptors.Select((p, index) =>
                CreatePageItem(p, initialData, uploadDataModel, index, numOfPageItemDescriptors, ct));

            // With no descriptors, the list is empty and any read of the selected page throws
            // ArgumentOutOfRangeException.
            return new List<IPageItem>(result);
        }

        private static IPageItem CreatePageItem(
            IPageDescriptor pageDescriptor,
            IInitialData initialData,
            IUploadDataModel uploadDataModel,
            int index,
            int count,
            CancellationToken ct)
        {
            bool isFirstItem = index == 0;
            bool isLastItem = index == (count - 1);
            int stepNumber = index + 1;
            string stepNumberString = stepNumber.ToString(CultureInfo.CurrentCulture);
            return new PageItem(pageDescriptor, initialData, uploadDataModel, stepNumberString, isFirstItem, isLastItem, ct);
        }

        private void InvokePropertyChangedForPageNavigation()
        {
            InvokePropertyChangedEvent(nameof(UploadWizardViewModel.AllowFinish));
            InvokePropertyChangedEvent(nameof(UploadWizardViewModel.AllowNext));
        }

        private void InvokePropertyChangedForStatusText()
        {
            InvokePropertyChangedEvent(nameof(UploadWizardViewModel.StatusText));
            InvokePropertyChangedEvent(nameof(UploadWizardViewModel.IsStatusTextVisible));
        }

        private void SubscribeToPageViewModelEvents(IPageViewModel pageViewModel)
        {
            // Handlers are attached to each view model a descriptor reports, so every page's
            // errors and state changes reach this wizard.
            pageViewModel.ErrorEncountered += PopupErrorMessageBox;
            pageViewModel.StatusTextChanged += InvokePropertyChangedForStatusText;
            pageViewModel.IsPageCompletedChanged += InvokePropertyChangedForPageNavigation;
        }

        private void SubscribeToPageViewModelEvents(IEnumerable<IPageDescriptor> pageDescriptors)
        {
            foreach (IPageDescriptor descriptor in pageDescriptors)
            {
                descriptor.ViewModelCreated += SubscribeToPageViewModelEvents;
            }
        }

        private IPageViewModel GetPageViewModelByIndex(int index)
        {
            return PageItems[index].ViewModel;
        }

        private IPageItem SelectedPageItem => PageItems[SelectedIndex];

        private IPageViewModel SelectedPageViewModel => GetPageViewModelByIndex(SelectedIndex);

        /// <summary>
        /// Only the token source is released; the window calls this after CancelCommand.
        /// </summary>
        public void Dispose() => _cancellationTokenSource.Dispose();
    }
}
