using System;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.CommonWorkspace;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using Autodesk.HttpClient.CommonWorkspace.Responses;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    /// <summary>
    /// Reports whether the user can see at least one hub, with null meaning the answer could not be
    /// determined.
    /// </summary>
    internal sealed class IsEntitledImplementation : IIsEntitledImplementation
    {
        private ICommonWorkspaceClient commonWorkspaceClient;
        private ILogger logger;
        private IRequestIdBuilderFactory requestIdBuilderFactory;

        public IsEntitledImplementation(
            ICommonWorkspaceClient commonWorkspaceClient,
            ILogger logger,
            IRequestIdBuilderFactory requestIdBuilderFactory)
        {
            this.commonWorkspaceClient = commonWorkspaceClient;
            this.logger = logger;
            this.requestIdBuilderFactory = requestIdBuilderFactory;
        }

        /// <inheritdoc/>
        public async Task<bool?> ExecuteAsync(string sourceFilter)
        {
            try
            {
                // An empty execution context is used because this check is not tied to any item.
                IRequestIdBuilder requestIdBuilder = requestIdBuilderFactory.Create(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty);
                requestIdBuilder.SetServiceName(CommonWorkspaceClient.AnalyticsId);
                string requestId = requestIdBuilder.Build();
                var request = new GetHubsRequest(sourceFilter, requestId);
                GetHubsResponse response = await this.commonWorkspaceClient
                    .GetHubsAsync(request)
                    .ConfigureAwait(false);
                // True as soon as one hub is returned; an empty list means not entitled.
                return response.Hubs.Any();
            }
            catch (Exception ex) when (ex is Melvitia.Common.Contracts.Interfaces.IExpectedException ||
                                       ex is OperationCanceledException)
            {
                // L2FS client throws an L2fsSearchException if the GetHubsAsync fails for any reason outside user entitlement.
                // The HDM client will flag entitlement as true in some cases where the given user is not entitled. In this case,
                // the folder chooser will not update and will remain empty until the login window is refreshed. In order to combat this,
                // this function will return null if an error is thrown for any reason that is not related to inadequate user entitlements.
                logger.Log(LogType.Warning, ex, "Expected error or cancellation during IsEntitledImplementation");
                return null;
            }
        }
    }
}
