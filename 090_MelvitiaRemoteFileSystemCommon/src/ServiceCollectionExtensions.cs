/*
 * Registers the common remote file system services in a dependency injection container. The sync
 * looper manager is transient, so each resolution gets a new instance. Every other registration
 * here is a singleton that is shared for the container's lifetime. Dependencies between these
 * services resolve at first use, so the order of registration does not matter for them.
 */
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.Common.Contracts.Storage;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Extensions Methods to register common Abstraction for File System
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers common Abstraction for File System
        /// </summary>
        /// <param name="serviceCollection">Service Collection to register</param>
        public static void AddRemoteFileSystemCommon(this IServiceCollection serviceCollection)
        {
            // Transient, unlike the rest, so separate consumers never share looper manager state.
            serviceCollection.AddTransient<ISyncLooperManager, SyncLooperManager>();
            serviceCollection.AddSingleton<Autodesk.HttpClient.Common.ServiceConfiguration.IDesktopAuthenticator, AutodeskDesktopAuthenticator>();
            serviceCollection.AddSingleton<IProjectManager, ProjectManager>();
            serviceCollection.AddSingleton<IFileReferenceMetaSerializer, FileReferenceMetaSerializer>();
            serviceCollection.AddSingleton<IFileReferenceMetaDataExtractor, FileReferenceMetaDataExtractor>();
            // The factory's constructor needs IFileReferenceMetaSerializer, which is registered
            // above as a singleton, so every factory resolution uses the same serializer.
            serviceCollection.AddSingleton<IRemoteFileSystemCommonFactory, RemoteFileSystemCommonFactory>();
            serviceCollection.AddSingleton<IViewDownloadSettings, ViewDownloadSettings>();
            serviceCollection.AddSingleton<Permissions.IPermissionsSyncPolicyFactory, Permissions.PermissionsSyncPolicyFactory>();
            serviceCollection.AddSingleton<ICWProjectProvider, CWProjectProvider>();
            // The internal fallback provider is exposed only through the HTTP pipeline's fallback
            // interface, so consumers never reference the concrete type.
            serviceCollection.AddSingleton<Autodesk.HttpClient.Common.HttpClientHandlers.IRequestIdFallbackProvider, RequestIdFallbackProvider>();
        }
    }
}
