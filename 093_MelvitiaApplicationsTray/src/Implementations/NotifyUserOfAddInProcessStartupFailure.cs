/*
 * When built, asks the add-in process startup probe for a startup exception. If there is one,
 * shows its message in a desktop notification. Construction starts the work without waiting, so
 * the check runs in the background and the constructor returns at once.
 */
using System.Threading.Tasks;
using Melvitia.AddIns.Host.Maf;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Applications.Tray.Utilities;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Resources = Melvitia.Applications.Tray.Properties.Resources;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Displays a message to the user when add-ins fail to start due to add-in process startup failures.
    /// </summary>
    /// <seealso cref="AddInProcessStartupProbe"/>
    internal sealed class NotifyUserOfAddInProcessStartupFailure
    {
        private readonly IAddInProcessStartupProbe _startupProbe;
        private readonly IDesktopNotificationService _notificationService;
        /// <summary>
        /// Holds the running check so that tests can await it. Nothing else observes it, so a fault
        /// in the probe or the notification surfaces only through this task.
        /// </summary>
        internal readonly Task NotifyTaskForTesting;

        public NotifyUserOfAddInProcessStartupFailure(
            IAddInProcessStartupProbe startupProbe,
            IDesktopNotificationService notificationService)
        {
            Check.IsNotNull(startupProbe, nameof(startupProbe));
            Check.IsNotNull(notificationService, nameof(notificationService));

            _startupProbe = startupProbe;
            _notificationService = notificationService;

            // Called last, after both fields are set, because the async method reads them as soon
            // as it starts.
            NotifyTaskForTesting = NotifyIfFailedAsync();
        }

        private async Task NotifyIfFailedAsync()
        {
            // ConfigureAwait(false) lets the rest of the method run on a thread-pool thread
            // instead of the thread that built the object.
            var addInException = await _startupProbe.GetStartupExceptionAsync().ConfigureAwait(false);
            
            // A null exception means startup succeeded, so no notification is shown.
            if (addInException is null)
            {
                return;
            }

            DesktopNotificationServiceUtils.ShowNotification(
                _notificationService,
                Resources.ErrorNotification_AddInProcessStartupFailure_Title,
                addInException.Message);
        }
    }
}
