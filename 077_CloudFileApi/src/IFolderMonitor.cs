/*
 * Disposable folder watcher with start and stop control and a BufferOverflow event carrying
 * BufferOverflowEventArgs.
 */
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Events;
using System;

namespace CloudFileApi
{
	public interface IFolderMonitor : IDisposable
	{
		void Start();
		void Stop();

		event EventHandler<BufferOverflowEventArgs> BufferOverflow;
	}
}
