/*
 * Resolves the provider for a task's data source and turns an unknown data source into an
 * ExpectedException carrying the localized missing-drive message instead of returning null. The
 * extension overload takes the service and data source id from the task and passes them to the
 * static overload.
 */
using Autodesk.Extensions;

using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Properties;

using System;

namespace Melvitia.Server.Core.PendingTasks
{
	internal static class PendingTaskUtil
	{
		public static ICoreProvider GetProviderById(this PendingTask task)
		{
			Check.IsNotNull(task, nameof(task));
			return GetProviderById(task.DesktopConnectorService, task.DataSourceId);
		}

		public static ICoreProvider GetProviderById(IDesktopConnectorServiceInternal desktopConnectorService, Guid dataSourceId)
		{
			Check.IsNotNull(desktopConnectorService, nameof(desktopConnectorService));
			ICoreProvider provider = desktopConnectorService.GetProviderByIdOrNull(dataSourceId);
			if (provider == null)
			{
				throw new ExpectedException(Resources.RequiredDriveNotFound);
			}
			return provider;
		}
	}
}
