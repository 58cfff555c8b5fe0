using System;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
	/// <summary>
	/// Event for a new path that needs to be scanned.
	/// </summary>
	internal class PathRequiringScanEventArgs : EventArgs, IPathRequiringScanEventArgs
	{
		/// <summary>
		/// Never null, because the constructor rejects null.
		/// </summary>
		public FileSystemPath ChangedPath { get; }

		/// <summary>
		/// The tracker passes the hint path here, so a null hint path throws inside the event
		/// handler.
		/// </summary>
		public PathRequiringScanEventArgs(FileSystemPath changedPath)
		{
			Check.IsNotNull(changedPath, nameof(changedPath));
			ChangedPath = changedPath;
		}
	}
}
