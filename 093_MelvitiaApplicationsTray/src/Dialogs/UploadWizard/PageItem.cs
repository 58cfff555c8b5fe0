/*
 * Describes one upload wizard page: its descriptor, its label and its navigation buttons. The page
 * view model is built lazily from the descriptor, initial data, upload data model and cancellation
 * token on first access.
 */
using System;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class PageItem : IPageItem, IPageTypeAndDataContext
    {
        private string _label;
        private readonly IPageDescriptor _pageDescriptor;
        private readonly bool _isLastPage;
        private readonly Lazy<IPageViewModel> _viewModel;

        public PageItem(IPageDescriptor pageDescriptor, IInitialData initialData, IUploadDataModel uploadDataModel, string label, bool isFirstPage, bool isLastPage, CancellationToken ct)
        {
            _label = label;
            _pageDescriptor = pageDescriptor ?? throw new ArgumentNullException(nameof(pageDescriptor));
            _isLastPage = isLastPage;

            // The view model is created on the first read of ViewModel, DataContext, AllowNext or
            // AllowFinish; the lazy is not thread safe, so that access belongs on one thread.
            _viewModel = new(() => pageDescriptor.CreateViewModel(initialData, uploadDataModel, ct), false);

            // A page that is both first and last shows only Finish.
            ShowNext = !isLastPage;
            ShowBack = !isFirstPage;
            ShowFinish = isLastPage;
        }

        public IPageViewModel ViewModel => _viewModel.Value;

        public string Name => _pageDescriptor.Name;

        public string Label => _label;

        public bool ShowNext { get; }

        public bool ShowBack { get; }

        public bool ShowFinish { get; }

        public bool AllowFinish => _isLastPage && ViewModel.IsPageCompleted();

        public bool AllowNext => !_isLastPage && ViewModel.IsPageCompleted();

        Type IPageTypeAndDataContext.Type => _pageDescriptor.Type;

        object IPageTypeAndDataContext.DataContext => ViewModel;
    }
}
