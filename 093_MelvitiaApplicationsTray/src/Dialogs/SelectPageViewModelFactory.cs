/*
 * Builds a new SelectPageViewModel on each CreateViewModel call. The thirteen collaborators kept
 * by the constructor are combined with the initial data, upload data model and cancellation token
 * given for that call. Every view model built by one factory shares the same collaborator
 * instances, while a project resolver is requested anew on each call. Subscribers to
 * SelectPageViewModelCreated are handed each instance before it reaches the caller.
 */
using System;
using System.Threading;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Core.DataIngestion;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs
{
	/// <summary>
	/// 
	/// Factory for <see cref="SelectPageViewModel"/>
	/// 
	/// </summary>
	internal sealed class SelectPageViewModelFactory : ISelectPageViewModelFactory, IPageViewModelFactory
	{
		/// <summary>
		/// These are assigned once, as given, in the constructor and never reassigned, so all view
		/// models from this factory receive the same instances.
		/// </summary>
		private readonly IDataIngestionFileDialogPresenters _fileDialogPresenters;
		private readonly IDataIngestionLocationValidator _locationValidator;
		private readonly IInventorProjectResolverFactory _inventorProjectResolverFactory;
		private readonly IShowUrlCommandFactory _showUrlCommandFactory;
		private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
		private readonly IDragDropConverter _dragDropConverter;
		private readonly IUploadNodeFactory _uploadNodeFactory;
		private readonly IFileSystemItemFactory _fileSystemItemFactory;
		private readonly IFileSystemUtils _fileSystemUtils;
		private readonly IUserInterfaceContext _userInterfaceContext;
		private readonly IServiceContainerFactory _serviceContainerFactory;
		private readonly IBulkUpdaterFactory _bulkUpdaterFactory;
		private readonly IUploadWizardSettings _uploadWizardSettings;

        /// <summary>
        /// 
        /// Fired when created embedded <see cref="SelectPageViewModel"/>
        /// This is primarily used to test other view models that implement IAddNewView
        /// in unit tests
        /// 
        /// </summary>
		public event Action<SelectPageViewModel> SelectPageViewModelCreated;

		/// <summary>
		/// 
		/// Constructor
		/// 
		/// </summary>
		public SelectPageViewModelFactory(
			IDataIngestionFileDialogPresenters fileDialogPresenters,
			IDataIngestionLocationValidator locationValidator,
			IInventorProjectResolverFactory inventorProjectResolverFactory,
			IShowUrlCommandFactory showUrlCommandFactory,
			IMessageBoxBuilderFactory messageBoxBuilderFactory,
			IDragDropConverter dragDropConverter,
			IUploadNodeFactory uploadNodeFactory,
			IFileSystemItemFactory fileSystemItemFactory,
			IFileSystemUtils fileSystemUtils,
			IUserInterfaceContext userInterfaceContext,
			IServiceContainerFactory serviceContainerFactory,
			IBulkUpdaterFactory bulkUpdaterFactory,
			IUploadWizardSettings uploadWizardSettings)
		{
			_fileDialogPresenters = fileDialogPresenters;
			_locationValidator = locationValidator;
			_inventorProjectResolverFactory = inventorProjectResolverFactory;
			_showUrlCommandFactory = showUrlCommandFactory;
			_messageBoxBuilderFactory = messageBoxBuilderFactory;
			_dragDropConverter = dragDropConverter;
			_uploadNodeFactory = uploadNodeFactory;
			_fileSystemItemFactory = fileSystemItemFactory;
			_fileSystemUtils = fileSystemUtils;
			_userInterfaceContext = userInterfaceContext;
			_serviceContainerFactory = serviceContainerFactory;
			_bulkUpdaterFactory = bulkUpdaterFactory;
			_uploadWizardSettings = uploadWizardSettings;
		}

		/// <summary>
		/// 
		/// Create a new <see cref="SelectPageViewModel"/>
		/// 
		/// </summary>
		public IPageViewModel CreateViewModel(IInitialData initialData, IUploadDataModel uploadDataModel, CancellationToken ct)
		{
			// When the injected factory is the InventorProjectResolverFactory shown here, the
			// UserSelection kind yields a new resolver whose only locator is the shared
			// user-selection locator.
			IInventorProjectResolver inventorProjectResolver = _inventorProjectResolverFactory.Create(InventorProjectResolverType.UserSelection);

			// The token is passed straight through, and the factory keeps no reference to it or to
			// the view model it returns.
			SelectPageViewModel viewModel = new SelectPageViewModel(
				initialData,
				uploadDataModel,
				_showUrlCommandFactory,
				_messageBoxBuilderFactory,
				_locationValidator,
				_fileDialogPresenters,
				_dragDropConverter,
				inventorProjectResolver,
				_uploadNodeFactory,
				_fileSystemItemFactory,
				_fileSystemUtils,
				ct,
				_userInterfaceContext,
				_serviceContainerFactory,
				_bulkUpdaterFactory,
				_uploadWizardSettings);

			// The null-conditional invoke makes this a no-op when nobody subscribed. Any handler
			// runs synchronously and sees the finished view model before CreateViewModel returns,
			// and an exception from a handler propagates out of this call, so the view model is
			// not returned.
			SelectPageViewModelCreated?.Invoke(viewModel);

			return viewModel;
		}
	}
}
