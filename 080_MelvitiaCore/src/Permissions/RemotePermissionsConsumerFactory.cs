using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core.Permissions
{
	/// <summary>
	/// Factory for <see cref="IRemotePermissionsConsumer"/> instances. Every consumer forwards to the shared
	/// <see cref="IPermissionsManager"/> with the caller-supplied <c>storeKey</c>.
	/// </summary>
	internal sealed class RemotePermissionsConsumerFactory : IRemotePermissionsConsumerFactory
	{
		private readonly IPermissionsManager _permissionsManager;

		public RemotePermissionsConsumerFactory(IPermissionsManager permissionsManager)
		{
			Check.IsNotNull(permissionsManager, nameof(permissionsManager));
			_permissionsManager = permissionsManager;
		}

		/// <summary>
		/// Each call returns a new consumer; the store key is not validated here and reaches the
		/// manager unchanged.
		/// </summary>
		public IRemotePermissionsConsumer Create(string storeKey)
		{
			return new BoundRemotePermissionsConsumer(_permissionsManager, storeKey);
		}

		/// <summary>
		/// A <see cref="IRemotePermissionsConsumer"/> bound to a specific store key.
		/// Forwards every permission batch to the <see cref="IPermissionsManager"/>
		/// together with that key.
		/// </summary>
		private sealed class BoundRemotePermissionsConsumer : IRemotePermissionsConsumer
		{
			private readonly IPermissionsManager _permissionsManager;
			private readonly string _storeKey;

			public BoundRemotePermissionsConsumer(IPermissionsManager permissionsManager, string storeKey)
			{
				_permissionsManager = permissionsManager;
				_storeKey = storeKey;
			}

			public Task ConsumePermissionsAsync(
				string driveType,
				FileSystemId syncFolderId,
				IReadOnlyList<RemoteFolderPermission> permissions,
				CancellationToken ct)
			{
				return _permissionsManager.ProcessPermissionsAsync(driveType, syncFolderId, _storeKey, permissions, ct);
			}
		}
	}
}
