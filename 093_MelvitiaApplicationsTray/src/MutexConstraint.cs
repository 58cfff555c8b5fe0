/*
 * Asks the synchronization factory for a named mutex and allows the run only when the factory's
 * out flag reports the mutex as newly created. On success the returned handle belongs to the
 * caller to dispose; on refusal no handle is returned.
 */
using System;

using Melvitia.Common.Utilities.Synchronization;

namespace Melvitia.Applications.Tray
{
	internal sealed class MutexConstraint : IIsOkToRunConstraint
	{
		private readonly string _mutextName;
		private readonly ISynchronizationFactory _synchronizationFactory;

		public MutexConstraint(ISynchronizationFactory synchronizationFactory, string mutexName)
		{
			_mutextName = mutexName ?? throw new ArgumentNullException(nameof(mutexName));
			_synchronizationFactory = synchronizationFactory ?? throw new ArgumentNullException(nameof(synchronizationFactory));
		}

		public (IDisposable, bool) IsOkToRun()
		{
			var (mutex, isOkToRun) = TryCreateMutex();

			if (isOkToRun)
			{
				return (mutex, isOkToRun);
			}

			// The mutex already exists, so this handle is released and only the first creator
			// keeps one.
			mutex?.Dispose();
			return (null, false);
		}

		private (IDisposable, bool) TryCreateMutex()
		{
			try
			{
				var mutex = _synchronizationFactory.CreateMutex(true, _mutextName, out var doesNotExist);
				return (mutex, doesNotExist);
			}
			catch (UnauthorizedAccessException)
			{
				return (null, false);
			}
		}
	}
}
