using System;
using System.Runtime.Serialization;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Overrides pending command to do nothing in Apply, as there is no additional logic to run
    /// for a drag/drop or send-to once it has occurred.
    /// </summary>
    [DataContract]
    class PendingDragDropSendTo : PendingCommand
    {
        /// <summary>
        /// No execution context is given, so the base constructor creates a default one.
        /// </summary>
        public PendingDragDropSendTo(IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager, Guid providerId, Command command, CommandContext context) : base(null, service, pendingTasksManager, providerId, command, context)
        {
        }

        /// <summary>
        /// The drag/drop or send-to has already happened, so replaying it would duplicate the work;
        /// the task just reports success.
        /// </summary>
        internal override bool Apply(IntPtr parentWindow)
        {
            return true;
        }
    }
}
