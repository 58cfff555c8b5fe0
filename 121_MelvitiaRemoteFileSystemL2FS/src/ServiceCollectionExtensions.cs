/*
 * Registers the L2FS remote file system in a dependency injection collection for one named remote
 * file system type. Some pieces are shared: the Common Workspace and L2FS three-legged clients,
 * their option configurators and the project root folder provider. These are added only when the
 * collection does not yet hold an IProjectRootFolderProvider. Everything after that block is added
 * on every call. Each IRemoteFileSystem registration is a factory that runs at resolution time,
 * picks the settings whose type matches the given name, and builds the file system from them.
 */
namespace Melvitia.RemoteFileSystem.L2FS
{
    using Autodesk.HttpClient.CommonWorkspace;
    using Autodesk.HttpClient.L2FS;
    using Melvitia.Common.Utilities.DependencyInjection;
    using Melvitia.Common.Utilities.ExtensionMethods;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.RemoteFileSystem.Common;
    using Melvitia.RemoteFileSystem.Contracts;
    using Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions;
    using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations;
    using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Options;
    using System;
    using System.Linq;
    using Melvitia.Common.Contracts.FileSystem.Common;

    /// <summary>
    /// ServiceCollection extensions.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Static flag, set on each call from whether the service collection passed in already
        /// holds the common handlers.
        /// </summary>
        private static bool _commonHandlersRegistered = false;

        /// <summary>
        /// Adds the L2FS remote file system using the provided remoteFileSystemType.
        /// </summary>
        /// <param name="serviceCollection">The services.</param>
        /// <param name="remoteFileSystemType">Specifies the type of remote file system, e.g. 'Portfolio'.</param>
        public static void AddL2FSRemoteFileSystem(this ServiceCollection serviceCollection, string remoteFileSystemType)
        {
            // The shared clients, option configurators and root-folder provider are registered
            // only on the first call for each service collection, so several remote file system
            // types can be added without duplicate registrations.
            _commonHandlersRegistered = serviceCollection.Any(d => d.ServiceType == typeof(IProjectRootFolderProvider));
            // The check depends on IProjectRootFolderProvider being registered inside this block.
            // If that interface were registered anywhere else first, the client setup here would
            // be skipped entirely.
            if (!_commonHandlersRegistered)
            {
                // The options system resolves this configurator when the Common Workspace
                // configuration is first needed, and it supplies the base path, authenticator and
                // region.
                serviceCollection.AddSingleton<IConfigureOptions<CommonWorkspaceThreeLeggedServiceConfiguration>, CommonWorkspaceConfigurationOptions>();
                serviceCollection.AddCommonWorkspaceThreeLegged(AutodeskDesktopAuthenticator.RefreshToken);

                serviceCollection.AddSingleton<IConfigureOptions<L2FSThreeLeggedServiceConfiguration>, L2FSConfigurationOptions>();
                serviceCollection.AddL2FSThreeLegged(AutodeskDesktopAuthenticator.RefreshToken);

                // Adding this provider is what marks the shared block as done for later calls on
                // the same collection.
                serviceCollection.AddSingleton<IProjectRootFolderProvider, L2FSProjectRootFolderProvider>();

                // The flag is overwritten at the start of every call, so it only reflects the
                // collection checked most recently.
                _commonHandlersRegistered = true;
            }

            // One factory is added per call, so two remote file system types produce two
            // IRemoteFileSystem registrations. GetServices returns both, while GetService returns
            // the last one added.
            serviceCollection.AddSingleton<IRemoteFileSystem>(x =>
            {
                // First throws InvalidOperationException when no settings match, and this happens
                // at resolution time, not at registration. The comparison ignores case, so
                // "portfolio" and "Portfolio" select the same settings.
                var remoteFileSystemSettings = x.GetServices<IRemoteFileSystemSettings>()
                    .First(t => t.RemoteFileSystemType.Equals(remoteFileSystemType, StringComparison.OrdinalIgnoreCase));

                // ActivatorUtilities fills the remaining RemoteFileSystem constructor parameters
                // from the container and passes the chosen settings in explicitly.
                return ActivatorUtilities.CreateInstance<RemoteFileSystem>(x,
                    remoteFileSystemSettings);
            });

            // Unlike the shared block, these registrations repeat on each call, so adding a second
            // type adds a second descriptor for each interface below.
            serviceCollection.AddSingleton<IProjectInfoCacheReader, IProjectInfoCacheWriter, ProjectInfoCache>();

            serviceCollection.AddSingleton<IL2FSMetaDataSerializer, L2FSMetaDataSerializer>();
            serviceCollection.AddSingleton<IRemoteFileSystemCurrencyFactory, RemoteFileSystemCurrencyFactory>();
            serviceCollection.AddSingleton<IPropertiesCreator, PropertiesCreator>();

            serviceCollection.AddSingleton<ISyncClientFactory, SyncClientFactory>();

            serviceCollection.AddSingleton<IIsEntitledImplementation, IsEntitledImplementation>();
            serviceCollection.AddSingleton<IGetChildrenImplementation, GetChildrenImplementation>();
            serviceCollection.AddSingleton<IDeleteFileImplementation, DeleteFileImplementation>();
            serviceCollection.AddSingleton<IDeleteFolderImplementation, DeleteFolderImplementation>();
            serviceCollection.AddSingleton<ICreateFolderImplementation, CreateFolderImplementation>();
            // FileTransferWebClient turns WebException and ArgumentNullException from downloads
            // into ExpectedHttpException, in line with the L2FS client's exception wrapper.
            serviceCollection.AddSingleton<IFileTransferWebClient, FileTransferWebClient>();
            serviceCollection.AddSingleton<IL2FSFileUpload, L2FSFileUpload>();
            serviceCollection.AddSingleton<ICreateFileImplementation, CreateFileImplementation>();
            serviceCollection.AddSingleton<IDownloadFileImplementation, DownloadFileImplementation>();
            serviceCollection.AddSingleton<IMoveOrRenameFolderImplementation, MoveOrRenameFolderImplementation>();
            serviceCollection.AddSingleton<IMoveOrRenameFileImplementation, MoveOrRenameFileImplementation>();
            serviceCollection.AddSingleton<IRemoteFileSystemSubscriberImpl, RemoteFileSystemSubscriberImpl>();
            serviceCollection.AddSingleton<IUpdateFileImplementation, UpdateFileImplementation>();
            serviceCollection.AddSingleton<IGetFileImplementation, GetFileImplementation>();
            serviceCollection.AddSingleton<IGetFolderImplementation, GetFolderImplementation>();
            serviceCollection.AddSingleton<IGetViewOnlineUrlImplementation, GetViewOnlineUrlImplementation>();
            serviceCollection.AddSingleton<IGetThumbnailImplementation, GetThumbnailImplementation>();
            serviceCollection.AddSingleton<IGetReferencedItemsImplementation, GetReferencedItemsImplementation>();
            serviceCollection.AddSingleton<IGetCloudStorageFileDetailsImplementation, GetCloudStorageFileDetailsImplementation>();
            serviceCollection.AddSingleton<IGetDataExplorerPropertiesImplementation, GetDataExplorerProperties>();
            serviceCollection.AddSingleton<IPermanentIdsImplementation, PermanentIdsImplementation>();
            serviceCollection.AddSingleton<IGetProjectIdImplementation, GetProjectIdImplementation>();
            serviceCollection.AddSingleton<ITranslateItemsImplementation, TranslateItemsImplementation>();
            serviceCollection.AddSingleton<IGetItemFromDataImplementation, GetItemFromDataImplementation>();
            serviceCollection.AddSingleton<IGetFusionDesignUriImplementation, GetFusionDesignUriImplementation>();

            serviceCollection.AddSingleton<IRequestIdBuilderFactory, RequestIdBuilderFactory>();
        }
    }
}
