using System;

namespace Melvitia.Server.Core.Service
{
	/// <summary>
	/// An interface for regularly updating the File System Monitor configuration
	/// </summary>
	internal interface IFileSystemMonitorConfigurationUpdater : IDisposable
	{
		/// <summary>
		/// Start the update cycle
		/// </summary>
		void Start();
	}
}
