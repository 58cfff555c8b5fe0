/*
 * Lifecycle contract: start and stop the engine, add or remove virtual sync roots by path, and
 * dispose it.
 */
using Autodesk.Common.IO;
using System;

namespace CloudFileApi
{
	public interface IEngine : IDisposable
	{
		void Start();
		void Stop();
		void AddVirtualSyncRoot(FileSystemPath path);
		void RemoveVirtualSyncRoot(FileSystemPath path);
	}
}
