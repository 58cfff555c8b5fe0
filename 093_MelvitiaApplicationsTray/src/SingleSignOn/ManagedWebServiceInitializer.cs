using Autodesk.Extensions;
using Autodesk.IDSDK;
using Melvitia.Applications.Tray.Presenters;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    /// <summary>
    /// Concrete implementation of the IManagedWebServiceInitializer interface.
    /// </summary>
    internal class ManagedWebServiceInitializer : IManagedWebServiceInitializer
    {
        private readonly IManagedWebService _webService;
        private readonly IIdentityManagerPopupPresenter _presenter;

        /// <summary>
        /// This class's constructor.
        /// </summary>
        /// <param name="webService">
        /// Interface shared with higher values classes that provides convenient and simple access to the ManagedIdSdkWrapper interface.
        /// </param>
        /// <param name="presenter">
        /// Interface shared with higher values classes that handles the initialization dialog as well as
        /// the notification in the event of a failed initialization.
        /// </param>
        public ManagedWebServiceInitializer(IManagedWebService webService, IIdentityManagerPopupPresenter presenter)
        {
            Check.IsNotNull(webService, nameof(webService));
            Check.IsNotNull(presenter, nameof(presenter));

            _webService = webService;
            _presenter = presenter;
        }

        /// <inheritdoc />
        /// <summary>
        /// Implementation of interface IManagedWebServiceInitializer: wraps method Initialize() of this class's _webService
        /// member data with a try-block. If the try fails, parameter idsdkException will be checked for
        /// some status codes in the method HandleInitializationFailure.
        /// </summary>
        /// <returns>
        /// Values of enum type ManagedWebServiceInitializationResult that determines to the caller
        /// if the caller should either continue execution or exit gracefully.
        /// </returns>
        public ManagedWebServiceInitializationResult InitializeWithErrorHandling()
        {
            // Only IdSdkException is caught and turned into a result; any other exception goes up
            // to the caller.
            try
            {
                _webService.Initialize();
            }
            catch (IdSdkException idsdkException)
            {
                return HandleInitializationFailure(idsdkException);
            }

            return ManagedWebServiceInitializationResult.SafeToContinue;
        }

        /// <param name="idsdkException">
        /// Native exception type that was generated when a call to the IdSdk native method
        /// </param>
        private ManagedWebServiceInitializationResult HandleInitializationFailure(IdSdkException idsdkException)
        {
            // An identity manager that is still starting gets a waiting dialog that retries
            // product configuration; any other status code fails straight away.
            if (ManagedIdSdkWrapper.IsIdentityManagerStarting(idsdkException.StatusCode))
                return ShowIdentityManagerInitializingDialog();

            return FailedDialog();
        }

        private ManagedWebServiceInitializationResult ShowIdentityManagerInitializingDialog()
        {
            try
            {
                return _presenter.ShowIdentityManagerInitializingDialog(
                    () => _webService.TryCompleteProductConfiguration());
            }
            catch (IdSdkException)
            {
                return FailedDialog();
            }
        }

        /// <summary>
        /// Shows the failure message and always returns RequiresExit.
        /// </summary>
        private ManagedWebServiceInitializationResult FailedDialog()
        {
            _presenter.ShowInitializationFailedMessage();

            return ManagedWebServiceInitializationResult.RequiresExit;
        }
    }
}
