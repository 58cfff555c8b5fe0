using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Takes the engine's subscription registration, to which the scope's cloud file services then forward.
    /// </summary>
    internal interface ICloudFileApiServicesRegistar
    {
        void RegisterCloudFileServices(IEngineSubscriptionRegistration engineSubscriptionRegistration);
    }
}
