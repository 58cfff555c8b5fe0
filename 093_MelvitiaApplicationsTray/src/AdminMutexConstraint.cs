/*
 * Guards the elevated single-instance mutex. An elevated process keeps the mutex for as long as it
 * runs. A non-elevated process only checks that no elevated instance holds it and then lets it go.
 * It wraps a MutexConstraint and reads that answer again using the elevation flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Melvitia.Common.Utilities.Synchronization;

namespace Melvitia.Applications.Tray
{
	[SuppressMessage("Microsoft.Design", "CA1063", Justification = "DO NOT USE")]
	internal sealed class AdminMutexConstraint : IIsOkToRunConstraint
	{
		private readonly MutexConstraint _mutexEnsureSingleInstanceOfApplication;
		private readonly bool _isAdmin;

		public AdminMutexConstraint(ISynchronizationFactory synchronizationFactory, string mutexName, bool isAdmin)
		{
			_mutexEnsureSingleInstanceOfApplication = new MutexConstraint(synchronizationFactory ?? throw new ArgumentNullException(nameof(synchronizationFactory)), mutexName ?? throw new ArgumentNullException(nameof(mutexName)));
			_isAdmin = isAdmin;
		}

		public (IDisposable, bool) IsOkToRun()
		{
			var (mutex, doesNotExist) = _mutexEnsureSingleInstanceOfApplication.IsOkToRun();

			if (doesNotExist)
			{
				// A non-elevated process frees the new mutex, so that a later elevated start still
				// finds the name free.
				if (!_isAdmin)
				{
					mutex?.Dispose();
					return (null, isOkToRun: true);
				}

				return (mutex, isOkToRun: true);
			}

			// The mutex already exists, so an elevated instance is running and this start is
			// refused.
			mutex?.Dispose();
			return (null, false);
		}
	}
}
