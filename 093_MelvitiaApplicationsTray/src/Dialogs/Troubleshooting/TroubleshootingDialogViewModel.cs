/*
 * Drives the troubleshooting dialog. LoadIncidentsAsync starts a modal project-health activity
 * once and asks each troubleshooting source in turn for its categories. It wraps each category in
 * a view model chosen by its Id and moves ViewState from Loading to Loaded, or to NeedsRefresh on
 * cancellation, invalidation or a retryable expected error. Refresh reruns the same load,
 * OnClosing cancels a load in progress, and DisposeAsync disposes the category view models and
 * ends the modal activity. Fix results from the local-scan category are forwarded through
 * FixActionTaken.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates;
using Melvitia.Applications.Tray.Dialogs.Troubleshooting.LocalScan;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Exceptions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using Melvitia.Core.Troubleshooting.CloudUpdates;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.Core.Utils;
using Melvitia.Wpf;
using Melvitia.Wpf.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting
{
    internal sealed class TroubleshootingDialogViewModel : NotifyPropertyChangedBase, IAsyncDisposable
    {
        private TroubleshootingViewState _viewState;
        /// <summary>
        /// Started on the first load and kept across refreshes; DisposeAsync awaits it and disposes
        /// the result.
        /// </summary>
        private Task<IDisposable> _modalActivityTask;
        private bool _isDisposed;

        private readonly IReadOnlyCollection<ITroubleshootingSource> _sources;
        private readonly ISubscription _project;
        private readonly ICloudUpdatesExceptionFormatter _exceptionFormatter;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly IWorkspaceScanExceptionMapper _scanExceptionMapper;
        private readonly IGenericDialogPresenter _genericDialogPresenter;

        /// <summary>
        /// Exists only while a load is running past the modal-activity await; the finally block
        /// clears it, and OnClosing cancels and clears it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public TroubleshootingDialogViewModel(
            IReadOnlyCollection<ITroubleshootingSource> sources,
            ISubscription project,
            IShowUrlCommandFactory showUrlFactory,
            IModalActivityWriter modalActivityWriter,
            ICloudUpdatesExceptionFormatter exceptionFormatter,
            IWorkspaceScanExceptionMapper scanExceptionMapper,
            IGenericDialogPresenter genericDialogPresenter)
        {
            Check.IsNotNull(sources, nameof(sources));
            Check.IsNotNull(project, nameof(project));
            Check.IsNotNull(modalActivityWriter, nameof(modalActivityWriter));
            Check.IsNotNull(exceptionFormatter, nameof(exceptionFormatter));
            Check.IsNotNull(scanExceptionMapper, nameof(scanExceptionMapper));
            Check.IsNotNull(genericDialogPresenter, nameof(genericDialogPresenter));

            _sources = sources;
            _project = project;
            _exceptionFormatter = exceptionFormatter;
            _modalActivityTask = null;
            _isDisposed = false;
            _modalActivityWriter = modalActivityWriter;
            _scanExceptionMapper = scanExceptionMapper;
            _genericDialogPresenter = genericDialogPresenter;

            Categories = new ObservableCollection<TroubleshootingDialogViewModelBaseCategory>();
            ViewState = TroubleshootingViewState.Loading;

            // Refresh simply reruns LoadIncidentsAsync.
            RefreshCommand = new NonConcurrentAsyncCommand(OnRefreshAsync);
            LearnMoreCommand = showUrlFactory.Create("https://help.vendor.example/view/CONNECT/{0}/?guid=Troubleshooting_Tool");
        }

        public event EventHandler<TroublehsootingFixActionTakenEventArgs> FixActionTaken;

        public event EventHandler RequestClose;

        public ObservableCollection<TroubleshootingDialogViewModelBaseCategory> Categories
        {
            get;
        }

        public ICommand LearnMoreCommand
        {
            get;
        }

        public TroubleshootingViewState ViewState
        {
            get
            {
                return _viewState;
            }
            set
            {
                _viewState = value;
                InvokePropertyChangedEvent(nameof(ViewState));
            }
        }

        public string ProjectName => _project.DisplaySubscriptionName;

        public async Task LoadIncidentsAsync()
        {
            // After DisposeAsync nothing is loaded, so a late refresh cannot add categories to a
            // disposed view model.
            if (_isDisposed)
            {
                return;
            }

            // Old category view models are removed and disposed before new ones are added, so a
            // refresh never shows stale and fresh entries together.
            ClearAndDisposeOfCategories();
            ViewState = TroubleshootingViewState.Loading;

            if (_modalActivityTask is null)
            {
                _modalActivityTask = _modalActivityWriter.StartModalActivityBlockingAsync(ModalActivityIds.ProjectHealth, _project, false);
            }

            // ConfigureAwait(true), here and in the loop, resumes on the captured context, so
            // Categories and ViewState, which the view binds to, are changed on the calling
            // thread.
            await _modalActivityTask.ConfigureAwait(true);

            // Created only when absent; the finally block resets it to null after each load.
            _cancellationTokenSource ??= new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            try
            {
                // Sources are queried one after another with the same token. A failure in any
                // source abandons the remaining sources, and the categories already added stay in
                // the collection.
                foreach (var source in _sources)
                {
                    IEnumerable<ITroubleshootingCategory> categories = await source.ComputeIncidentsAsync(_project, cancellationToken).ConfigureAwait(true);

                    foreach (var category in categories)
                    {
                        TroubleshootingDialogViewModelBaseCategory viewModel = CreateViewModel(_project, category);
                        Categories.Add(viewModel);
                    }
                }

                ViewState = TroubleshootingViewState.Loaded;
            }
            catch (OperationCanceledException)
            {
                // A cancelled load, for example after OnClosing, and an invalidated computation
                // both leave the dialog asking for a refresh instead of marking the results as
                // loaded.
                ViewState = TroubleshootingViewState.NeedsRefresh;
            }
            catch (ComputeIncidentsInvalidatedException)
            {
                ViewState = TroubleshootingViewState.NeedsRefresh;
            }
            catch (Exception e)
            {
                // The mapper turns the raw exception into an expected one where it recognizes it.
                // The duplicates case is tested first, so it always shows its message and closes
                // the dialog through RequestClose; the finally block still runs.
                Exception mappedException = _scanExceptionMapper.MapToExpectedException(e);
                if (mappedException is WorkspaceScanningDuplicatesExpectedException duplicates)
                {
                    _genericDialogPresenter.ShowMessage(
                        Resources.TroubleshootingDuplicatesDialogTitle,
                        Resources.TroubleshootingDuplicatesDialogSubtitle,
                        Resources.TroubleshootingDuplicatesDialogDescription,
                        duplicates.LearnMoreUrl);

                    RequestClose?.Invoke(this, EventArgs.Empty);
                    return;
                }

                if (mappedException is ExpectedException expectedException)
                {
                    // Only a Decide retry option is handled here, as NeedsRefresh. Other expected
                    // exceptions and unmapped ones are rethrown as the original exception, not the
                    // mapped one.
                    if (expectedException.Retry is RetryOption.Decide)
                    {
                        ViewState = TroubleshootingViewState.NeedsRefresh;
                    }
                    else
                    {
                        // Leave the RefreshView alone and let the app handle what to do with this unknown user decision
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Cleared on every exit path, so the next load creates a fresh token source.
                _cancellationTokenSource = null;
            }
        }

        public ICommand RefreshCommand
        {
            get;
        }

        public void OnClosing()
        {
            // Cancels the token that a running load passed to its sources; when no load has got
            // past the modal-activity await, there is nothing to cancel.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = null;
        }

        public async ValueTask DisposeAsync()
        {
            if (_isDisposed)
            {
                return;
            }

            // Set first, so a second call and any later LoadIncidentsAsync return immediately.
            _isDisposed = true;

            ClearAndDisposeOfCategories();

            if (!(_modalActivityTask is null))
            {
                // Awaiting the task means disposal waits until the modal activity has started
                // before ending it.
                IDisposable writer = await _modalActivityTask.ConfigureAwait(false);
                writer.Dispose();
            }
        }

        private async Task OnRefreshAsync()
        {
            await LoadIncidentsAsync();
        }

        private TroubleshootingDialogViewModelBaseCategory CreateViewModel(ISubscription project, ITroubleshootingCategory category)
        {
            // The Id decides both the view-model type and the interface the category is cast to.
            // An unknown Id throws InvalidOperationException, which falls into the general
            // exception handling of LoadIncidentsAsync. Only the local-scan view model receives
            // the refresh command and the fix callback.
            return category.Id switch
            {
                "LocalScan" => new TroubleshootingDialogViewModelLocalScan(project, ((category as IScanTroubleshootingCategory).GetNonNullOrThrow("Category", nameof(CreateViewModel))), RefreshCommand, OnFixActionTaken),
                "CloudUpdates" => new TroubleshootingDialogViewModelCloudUpdates(project, ((category as ICloudUpdatesTroubleshootingCategory).GetNonNullOrThrow("Category", nameof(CreateViewModel))), _exceptionFormatter),
                _ => throw new InvalidOperationException($"No view model for {category.Id}"),
            };
        }

        private void OnFixActionTaken(TroublehsootingFixActionTakenEventArgs eventArgs)
        {
            FixActionTaken?.Invoke(this, eventArgs);
        }

        private void ClearAndDisposeOfCategories()
        {
            // dispose
            var disposableCategories = Categories.Where(c => c is IDisposable).Cast<IDisposable>().ToList();
            // The disposable view models are copied to a list first because Clear empties the
            // collection they come from; they leave the bound collection before they are disposed.
            Categories.Clear();

            foreach (var disposableCategory in disposableCategories)
            {
                disposableCategory.Dispose();
            }
        }
    }
}
