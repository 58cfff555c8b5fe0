using Autodesk.Common.IO;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>Publishes the automation notifications to their MediatR handlers, waiting until they have run.</summary>
    public sealed class AutomationNotifications : IAutomationNotifications
    {
        private readonly IMediator _mediator;

        public AutomationNotifications(IMediator mediator)
        {
            _mediator = mediator;
        }

        public void SendImplicitLockObtainedNotification(FilePath path, ImplicitLockStatus status)
            => _mediator.Publish(new LocalFileLockStatusUpdated(path, status)).GetAwaiter().GetResult();

        public void SendFileDehydratedNotification(FilePath path)
            => _mediator.Publish(new FileDehydrated(path)).GetAwaiter().GetResult();
    }
}
