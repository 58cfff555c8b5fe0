using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions
{
	/// <summary>
	/// Creates a permissions consumer for one store key.
	/// </summary>
	internal interface IRemotePermissionsConsumerFactory
	{
		IRemotePermissionsConsumer Create(string storeKey);
	}
}
