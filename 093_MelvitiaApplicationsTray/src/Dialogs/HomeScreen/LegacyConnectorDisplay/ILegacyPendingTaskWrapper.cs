/*
 * Exposes a legacy pending task's data source id, its TaskState and its error message.
 */
using Melvitia.Server.Core.PendingTasks;
using System;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{
    internal interface ILegacyPendingTaskWrapper
    {
        Guid DataSourceId { get; }
        TaskState State { get; }
        string ErrorMessage { get; }
    }
}
