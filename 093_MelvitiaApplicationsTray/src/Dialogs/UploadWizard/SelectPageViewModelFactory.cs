/*
 * Builds the view model for the upload wizard's data-selection page from dependencies held by the
 * factory. Each CreateViewModel call creates a fresh initial-data control view model, a fresh
 * file-selection control view model and a new Inventor project resolver from the resolver factory.
 * The upload data model, file dialogs and location validator are the same instances for every page
 * created and for both children of one page, so those view models act on one shared model.
 */
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;
using Melvitia.Core.Drive;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
	/// <summary>
	/// Factory for creating the view model corresponding to the page with controls for selecting the upload data.
	/// </summary>
	internal sealed class SelectPageViewModelFactory : IPageViewModelFactory
	{
		readonly IDataIngestionFileDialogs _fileDialogs;
		readonly IDataIngestionLocationValidator _locationValidator;
		readonly IUploadDataModel _uploadDataModel;
		readonly IInventorProjectResolverFactory _inventorProjectResolverFactory;
		readonly IDragDropConverter _dragDropConverter;
		readonly IShowUrlCommandFactory _showUrlCommandFactory;
		readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;

		public SelectPageViewModelFactory(
			IUploadDataModel uploadDataModel,
			IDataIngestionFileDialogs fileDialogs,
			IDataIngestionLocationValidator locationValidator,
			IInventorProjectResolverFactory inventorProjectResolverFactory,
			IShowUrlCommandFactory showUrlCommandFactory,
			IMessageBoxBuilderFactory messageBoxBuilderFactory,
			IDriveSelector driveSelector,
			IDragDropConverter dragDropConverter)
		{
			Check.IsNotNull(uploadDataModel, nameof(uploadDataModel));
			Check.IsNotNull(fileDialogs, nameof(fileDialogs));
			Check.IsNotNull(locationValidator, nameof(locationValidator));
			Check.IsNotNull(inventorProjectResolverFactory, nameof(inventorProjectResolverFactory));
			Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
			Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));
			Check.IsNotNull(driveSelector, nameof(driveSelector));
			Check.IsNotNull(dragDropConverter, nameof(dragDropConverter));

			_uploadDataModel = uploadDataModel;
			_fileDialogs = fileDialogs;
			_inventorProjectResolverFactory = inventorProjectResolverFactory;
			_dragDropConverter = dragDropConverter;
			_showUrlCommandFactory = showUrlCommandFactory;
			_messageBoxBuilderFactory = messageBoxBuilderFactory;
			_locationValidator = locationValidator;
		}

		/// <summary>
		/// Delegated method for initializing the view model.
		/// </summary>
		/// <returns>View model interface.</returns>
		public IPageViewModel CreateViewModel()
		{
			var selectInitialDataViewModel = new SelectInitialDataControlViewModel(
				_locationValidator,
				_fileDialogs,
				_dragDropConverter
			);
			// Each page gets its own resolver instance, created when the page is built rather than
			// when the factory is built.
			IInventorProjectResolver inventorProjectResolver = _inventorProjectResolverFactory.Create();
			var selectFilesControlVm = new SelectFilesControlViewModel(
				_uploadDataModel,
				inventorProjectResolver,
				_fileDialogs
			);

			// The page receives the same upload data model and file dialogs as its file-selection
			// child, and both children are passed in ready-made.
			return new SelectPageViewModel(_uploadDataModel,
				_locationValidator,
				_fileDialogs,
				_showUrlCommandFactory,
				_messageBoxBuilderFactory,
				selectInitialDataViewModel,
				selectFilesControlVm
			);
		}
	}
}
