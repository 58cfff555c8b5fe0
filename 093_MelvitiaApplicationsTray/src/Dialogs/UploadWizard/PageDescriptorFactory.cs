using System;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// The upload wizard's pages in the order they are shown: select, then review.
    /// </summary>
    internal sealed class PageDescriptorFactory : IPageDescriptorFactory
    {
        private readonly ISelectPageViewModelFactory _selectPageViewModelFactory;
        private readonly IReviewPageViewModelFactory _reviewPageViewModelFactory;

        public PageDescriptorFactory(ISelectPageViewModelFactory selectPageViewModelFactory, IReviewPageViewModelFactory reviewPageViewModelFactory)
        {
            _selectPageViewModelFactory = selectPageViewModelFactory ?? throw new ArgumentNullException(nameof(selectPageViewModelFactory));
            _reviewPageViewModelFactory = reviewPageViewModelFactory ?? throw new ArgumentNullException(nameof(reviewPageViewModelFactory));
        }

        public IPageDescriptor[] CreatePageDescriptors()
        {
            return new IPageDescriptor[]
            {
                new PageDescriptor(typeof(SelectPage), Properties.Resources.StepIndicatorSelectText, _selectPageViewModelFactory),
                new PageDescriptor(typeof(ReviewPageViewModel), Properties.Resources.StepIndicatorReviewText, _reviewPageViewModelFactory),
            };
        }

        private sealed class PageDescriptor : IPageDescriptor
        {
            private readonly IPageViewModelFactory _factory;

            public PageDescriptor(Type type, string name, IPageViewModelFactory factory)
            {
                Type = type;
                Name = name;
                _factory = factory;
            }

            public event Action<IPageViewModel>? ViewModelCreated;

            public Type Type { get; }

            public string Name { get; }

            public IPageViewModel CreateViewModel(IInitialData initialData, IUploadDataModel uploadDataModel, CancellationToken ct)
            {
                IPageViewModel viewModel = _factory.CreateViewModel(initialData, uploadDataModel, ct);
                ViewModelCreated?.Invoke(viewModel);
                return viewModel;
            }
        }
    }
}
