/*
 * Event data carrying a file system monitor service status. Only code in this assembly can create
 * it.
 */
using System;
using FileSystemMonitor.Service.Sdk;

namespace Melvitia.Server.Core.WorkspaceMonitor
{
	public class FileSystemMonitorServiceStatusEventArgs : EventArgs
	{
		internal FileSystemMonitorServiceStatusEventArgs(FileSystemMonitorServiceStatus status)
		{
			Status = status;
		}

		public FileSystemMonitorServiceStatus Status { get; }
	}
}
