using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    /// <summary>
    /// Editor for a large-list name block.
    /// </summary>
    /// <remarks>
    /// The dropdown is populated page by page through an <see cref="IAsyncListItemProvider"/>.
    /// <see cref="SearchText"/> re-runs the first-page search and <see cref="LoadMoreAsync"/>
    /// appends the following pages. <see cref="SelectedItem"/> sets the block value to the
    /// option's code.
    /// </remarks>
    internal sealed class LargeListBlockEditorViewModel : NameBlockEditorViewModel
    {
        /// <summary>
        /// Number of options requested per page unless the constructor is given another size.
        /// </summary>
        internal const int DefaultPageSize = 1000;
        
        private string _searchText = string.Empty;
        private string _activeSearchTerm = string.Empty;
        private readonly IAsyncListItemProvider _provider;
        private readonly int _pageSize;
        private CancellationTokenSource _searchCts;
        private bool _isLoadingMore;
        private bool _isDropDownOpen;
        private int _totalResults;
        private OptionViewModel _selectedItem;

        /// <summary>
        /// Raised after a page was appended or a search from the start completed.
        /// </summary>
        public event EventHandler ResultsUpdated;

        public ObservableCollection<OptionViewModel> SearchResults { get; } = new ObservableCollection<OptionViewModel>();

        /// <summary>
        /// Normalized search term behind the currently displayed <see cref="SearchResults"/>.
        /// Empty until the first successful search completes.
        /// </summary>
        public string ActiveSearchTerm
        {
            get => _activeSearchTerm;
            private set => SetField(ref _activeSearchTerm, value);
        }

        public string SearchText
        { 
            get => _searchText;
            set
            {
                // Ordinal comparison means a case-only change still starts a new search.
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchText = value;

                if (string.IsNullOrEmpty(value))
                {
                    Value = string.Empty;
                }

                // Cancels the previous search so its late result cannot overwrite the newer one;
                // SearchFromStartAsync checks the token after the await.
                _searchCts?.Cancel();
                _searchCts?.Dispose();

                var searchCts = new CancellationTokenSource();
                _searchCts = searchCts;

                InFlightSearch = RunSearchFromStartAsync(value, searchCts.Token);
            }
        }

        public bool IsLoadingMore
        {
            get => _isLoadingMore;
            private set => SetField(ref _isLoadingMore, value);
        }

        /// <summary>
        /// False until a page has loaded, because the total starts at zero.
        /// </summary>
        public bool HasMore => SearchResults.Count < _totalResults;

        /// <summary>
        /// Drives the dropdown's open state. Opening the dropdown with nothing loaded and no
        /// page load running issues the first-page search.
        /// </summary>
        public bool IsDropDownOpen
        {
            get => _isDropDownOpen;
            set
            {
                // Opening fires at most one first-page search, and only when nothing is loaded;
                // the search is not cancellable.
                if (SetField(ref _isDropDownOpen, value) && value && SearchResults.Count == 0 && !IsLoadingMore)
                {
                    InFlightSearch = RunSearchFromStartAsync(SearchText, CancellationToken.None);
                }
            }
        }

        public OptionViewModel SelectedItem
        { 
            get => _selectedItem;
            set
            {
                if (SetField(ref _selectedItem, value) && value != null)
                {
                    Value = value.Code;
                    // Written to the field directly so picking an option does not start a new
                    // search for its code.
                    _searchText = value.Code;
                }
            }
        }

        /// <summary>
        /// The most recent search task started by a property setter.
        /// </summary>
        internal Task InFlightSearch { get; private set; }

        /// <summary>
        /// Searches the server's list of the rule's project and attribute.
        /// </summary>
        internal LargeListBlockEditorViewModel(string blockValue, string delimiter, LargeListNameBlockRule blockRule, ILargeListItemSearch search,
            Action<NameBlockEditorViewModel> onBlockNameChangedCallback, Action<object, Exception> onExceptionCallback)
            : this(blockValue, delimiter, blockRule, new BoundSearchProvider(search, blockRule.ProjectId, blockRule.Id), onBlockNameChangedCallback, onExceptionCallback)
        {
        }

        internal LargeListBlockEditorViewModel(string blockValue, string delimiter, LargeListNameBlockRule blockRule, IAsyncListItemProvider provider,
            Action<NameBlockEditorViewModel> onBlockNameChangedCallback, Action<object, Exception> onExceptionCallback, int pageSize = DefaultPageSize)
            : base(blockValue, delimiter, blockRule, onBlockNameChangedCallback, onExceptionCallback)
        {
            _provider = provider;
            _pageSize = pageSize;
        }

        /// <summary>
        /// Primes the dropdown with the block's first page, without committing a selection.
        /// Does nothing once results exist.
        /// </summary>
        public Task ShowFirstPageAsync()
        {
            return SearchResults.Count > 0
                ? Task.CompletedTask
                : RunSearchFromStartAsync(SearchText, CancellationToken.None);
        }

        /// <summary>
        /// Appends the page following the current results. A no-op while one is already in
        /// flight or once every matching result has been loaded.
        /// </summary>
        public async Task LoadMoreAsync()
        {
            // Guards against overlapping page loads from repeated scroll events and against paging
            // past the server total.
            if (IsLoadingMore || !HasMore)
            {
                return;
            }

            IsLoadingMore = true;

            try
            {
                // The offset is the number already loaded, so pages follow on without gaps if the
                // total is stable.
                var page = await _provider
                    .SearchAsync(NormalizeQuery(ActiveSearchTerm), SearchResults.Count, _pageSize, CancellationToken.None)
                    .ConfigureAwait(true);

                AppendPage(page);

                ResultsUpdated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exception)
            {
                _onExceptionCallback.Invoke(this, exception);
            }
            finally
            {
                IsLoadingMore = false;
            }
        }

        protected override bool ValidateDataType()
        {
            // Selection comes from the search results, so there is no free-form input to reject.
            return true;
        }

        private async Task RunSearchFromStartAsync(string query, CancellationToken ct)
        {
            try
            {
                await SearchFromStartAsync(query, ct).ConfigureAwait(true);

                // The dropdown opens only when the search found something and closes on an empty
                // result.
                IsDropDownOpen = SearchResults.Count > 0;

                ResultsUpdated?.Invoke(this, EventArgs.Empty);
            }
            catch (OperationCanceledException)
            {
                // Superseded by a newer search; the replacement search owns the results now.
            }
            catch (Exception exception)
            {
                _onExceptionCallback.Invoke(this, exception);
            }
        }

        private async Task SearchFromStartAsync(string query, CancellationToken ct)
        {
            var normalizedQuery = NormalizeQuery(query);

            var page = await _provider.SearchAsync(normalizedQuery, offset: 0, _pageSize, ct).ConfigureAwait(true);

            // Checked after the await, since the provider may complete without honouring the
            // token.
            ct.ThrowIfCancellationRequested();

            SearchResults.Clear();

            AppendPage(page);

            // An empty query is sent as null but recorded as an empty string.
            ActiveSearchTerm = normalizedQuery ?? string.Empty;
        }

        private void AppendPage(ListItemPage page)
        {
            foreach (var item in page.Results)
            {
                SearchResults.Add(new OptionViewModel(item.Value, item.Description));
            }

            // Each page replaces the stored total, so the latest server count decides HasMore.
            _totalResults = page.TotalResults;

            InvokePropertyChangedEvent(nameof(HasMore));
        }

        private static string NormalizeQuery(string query)
        {
            // Empty text is sent as null, presumably meaning an unfiltered search.
            return string.IsNullOrEmpty(query) ? null : query;
        }

        /// <summary>
        /// Server-backed <see cref="IAsyncListItemProvider"/> over a project and attribute bound
        /// <see cref="ILargeListItemSearch"/>.
        /// </summary>
        private sealed class BoundSearchProvider : IAsyncListItemProvider
        {
            private readonly ILargeListItemSearch _search;
            private readonly string _projectId;
            private readonly int _attributeId;

            internal BoundSearchProvider(ILargeListItemSearch search, string projectId, int attributeId)
            {
                _search = search;
                _projectId = projectId;
                _attributeId = attributeId;
            }

            public Task<ListItemPage> SearchAsync(string query, int offset, int limit, CancellationToken ct)
            {
                return _search.SearchListItemsAsync(_projectId, _attributeId, query, offset, limit, ct);
            }
        }
    }
}
