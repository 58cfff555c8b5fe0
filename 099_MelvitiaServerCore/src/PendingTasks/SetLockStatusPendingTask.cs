using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Providers;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IDesktopConnectorService = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService;

namespace Melvitia.Server.Core.PendingTasks
{
	[DataContract]
	internal class SetLockStatusPendingTask : PendingTask
	{
		/// <summary>
		/// Readonly but still restored by the serializer, which sets the field directly.
		/// </summary>
		[DataMember]
		private readonly bool _shouldBeLocked;

		public SetLockStatusPendingTask(
			CoreExecutionContext context,
			IDesktopConnectorServiceInternal service,
			IPendingTasksManagerInternal pendingTasksManager,
			Guid dataSourceId,
			CoreItem targetItem, 
			bool shouldBeLocked)
			: base(service, pendingTasksManager, dataSourceId)
		{
			service.IsNotNull(nameof(service));
			pendingTasksManager.IsNotNull(nameof(pendingTasksManager));
			dataSourceId.IsNotEqual(Guid.Empty, nameof(dataSourceId));
			targetItem.IsNotNull(nameof(targetItem));
			// Lock changes are never retried automatically, overriding the base default of true.
			AllowAutoRetry = false;
			SharedExecutionContext = context;
			this._shouldBeLocked = shouldBeLocked;
			this.Action = shouldBeLocked
				? Resources.SetLockStatusLockedPendingTaskName
				: Resources.SetLockStatusUnlockedPendingTaskName;

			// A lock task always starts with exactly one file, the target item.
			PendingTaskFileCollection.Add(new PendingTaskFile((IDesktopConnectorService)service, targetItem));
		}

		internal override bool Apply(IntPtr parentWindow)
		{
			var executionContext = new ExecutionContext(parentWindow);
			// Only the first file is used; an empty list gives an error, not an exception.
			var fileInfo = PendingTaskFileCollection.FirstOrDefault();

			if(fileInfo == null)
			{
				ErrorMessage = Resources.PendingTaskHasNoFiles;
				return false;
			}

			string relativePath = fileInfo.RelativePath.Value;
			// The item is looked up again by path when the task runs, so a file moved or deleted
			// since queuing is reported as missing.
			var items = ((IDesktopConnectorService)DesktopConnectorService).GetItemsByPaths(executionContext, DataSourceId, new[] { relativePath });
			if (items.Length == 0)
			{
				ErrorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.FileDoesNotExist, relativePath);
				return false;
			}
			var item = items[0];
			ItemId itemId = item.Id;

			if (this._shouldBeLocked)
			{
				//We don't have a handy "CanLock" method that does something better than just go lock.
				//So we'll try to do it even if might have just been locked by another user in the time
				//since we checked.   In any case, we should be handling the failure cases here properly;
				//We just will have error messages that are not context specific and one less roundtrip.
				LockResponse response = DesktopConnectorService.LockFile(executionContext, itemId);
				// Any result other than Success fails the task with the service's message as the
				// error.
				if (response.Result != LockResult.Success)
				{
					ErrorMessage = response.Message;
					return false;
				}
			}
			else
			{
				LockResponse response = DesktopConnectorService.UnlockFile(executionContext, itemId);
				if (response.Result != LockResult.Success)
				{
					ErrorMessage = response.Message;
					return false;
				}
			}

			return true;
		}

		internal override IEnumerable<RelativePath> PotentialUploadFiles()
		{
			return Enumerable.Empty<RelativePath>();
		}
	}
}
