/*
 * Registers the remote file system's services in a dependency-injection container. These include
 * the activity-service outbox pieces, factories, the three-legged client setup and a named
 * "SyncClient" HTTP pipeline whose handlers format errors, retry, and refresh the token on 401 or
 * 403. SyncClientApiHelper wraps a sync API client. It pages through the document, folder and
 * permission sync feeds, and it maps one combined status call into folder, document and permission
 * statuses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.HttpClient.Forma;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.ActivityService;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Melvitia.RemoteFileSystem.Forma.Server;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using Melvitia.Common.Contracts.Interfaces;
using Microsoft.Extensions.Hosting;
using Polly;

namespace Melvitia.RemoteFileSystem.Forma;

public static class ServiceCollectionExtensions
{
    public static void AddFormaRemoteFileSystem(this ServiceCollection serviceCollection)
    {
        // Native ActivityService outbox services.
        serviceCollection.AddSingleton<IActivityServiceProjectFilter, ActivityServiceProjectFilter>();
        // ActivityServiceClient is registered as a concrete singleton and IActivityServiceDelivery
        // resolves to that same instance, so both share one object; IActivityServiceClient itself
        // maps to the outbox client below.
        serviceCollection.AddSingleton<ActivityServiceClient>();
        serviceCollection.AddSingleton<IActivityServiceDelivery>(sp => sp.GetRequiredService<ActivityServiceClient>());
        serviceCollection.AddSingleton<IActivityServiceOutboxStorage, ActivityServiceOutboxStorage>();
        serviceCollection.AddSingleton<IActivityServiceClient, ActivityServiceOutboxClient>();
        // As an IHostedService, the outbox worker is started and stopped by the host rather than
        // called directly.
        serviceCollection.AddSingleton<IHostedService, ActivityServiceOutboxWorker>();
        serviceCollection.AddHttpClient("ActivityService", (sp, client) =>
        {
            // The configuration is read each time the named client is created, so BasePath must be
            // registered before any "ActivityService" client is requested.
            var configuration = sp.GetRequiredService<IActivityServiceExternalConfiguration>();
            client.BaseAddress = configuration.BasePath;
        });

        serviceCollection.AddSingleton<ISyncClientFactory, SyncClientFactory>();
        serviceCollection.AddSingleton<ISyncUpdateFactory, SyncUpdateFactory>();
        serviceCollection.AddSingleton<IRemoteObjectFactory, RemoteObjectFactory>();
        serviceCollection.AddSingleton<IScopesHelper, ScopesHelper>();
        serviceCollection.AddSingleton<IRemoteFileSystem, RemoteFileSystem>();
        serviceCollection.AddSingleton<INameBlockRuleAssembler, NameBlockRuleAssembler>();
        serviceCollection.AddSingleton<INamingStandardV2Assembler, NamingStandardV2Assembler>();
        serviceCollection.AddSingleton<IFormaFactory, FormaRemoteFileSystemFactory>();
        serviceCollection.AddSingleton<IForgeDmClientExtended, ForgeDmClientExtended>();
        serviceCollection.AddSingleton<INamingStandardSettings, NamingStandardSettings>();
        // FormaConfigurationOptions runs when the options for FormaThreeLeggedServiceConfiguration
        // are first resolved.
        serviceCollection.AddSingleton<IConfigureOptions<FormaThreeLeggedServiceConfiguration>, FormaConfigurationOptions>();
        serviceCollection.AddFormaThreeLegged(AutodeskDesktopAuthenticator.RefreshToken);
        serviceCollection.AddSingleton<IFormaClient, FormaClientAdapter>();
        // Registered as transient because a handler type used with AddHttpMessageHandler<T> must
        // give a new instance to each pipeline that is built.
        serviceCollection.AddTransient<PollyHttpRetryPolicyHandler>();
        // Handlers run in the order they are added, outermost first. The error-formatting handler
        // sees the final outcome, and the two retry handlers wrap the token-refresh policy. The
        // transport-exception wrapper sits closest to the network, so the layers above receive
        // wrapped exceptions; reordering changes what each layer sees.
        serviceCollection.AddHttpClient("SyncClient")
            .AddHttpMessageHandler(serviceProvider => new HttpExceptionMessageHandler("SyncApi",
                    serviceProvider.GetRequiredService<IExpectedExceptionDisplayFormatter>()))
            .AddHttpMessageHandler(() => new PollyRetryAfterPolicyHandler(60))
            .AddHttpMessageHandler<PollyHttpRetryPolicyHandler>()
            .AddPolicyHandler((serviceProvider, request) => AuthFailureRetryHandler(serviceProvider, request))
            .AddHttpMessageHandler(GetSyncApiTransportExceptionHandler);
        serviceCollection.AddHttpClientCommon();
    }

    /// <summary>
    /// Only response status codes trigger this policy, not thrown exceptions, and RetryAsync with
    /// no count allows a single retry. The policy selector builds it per request, so onRetry closes
    /// over that request and the header it rewrites is what the resend carries.
    /// </summary>
    private static IAsyncPolicy<HttpResponseMessage> AuthFailureRetryHandler(IServiceProvider provider, HttpRequestMessage request)
    {
        // When a request fails with a 401/403 status code then refresh the oauth token and retry once
        return Policy.HandleResult<HttpResponseMessage>(r => r.StatusCode == HttpStatusCode.Unauthorized || r.StatusCode == HttpStatusCode.Forbidden)
            .RetryAsync(
                onRetry: (response, retryCount) =>
                {
                    // The logger and authenticator are resolved from the provider inside the
                    // callback, only when a retry actually happens.
                    var logger = provider.GetRequiredService<ILogger>();
                    logger.Log(LogType.Information,
                        "Call to {uri} returned retryable status code {statusCode}; retrying with refreshed token (attempt #{retryCount})",
                        response.Result.RequestMessage.RequestUri, response.Result.StatusCode, retryCount);
                    var authenticator = provider.GetRequiredService<IAuthenticator>();
                    authenticator.RefreshOAuth2Token(true);
                    // The token is read only after the refresh call returns, so the retried
                    // request carries the value that call produced.
                    var token = authenticator.GetOAuth2AccessToken();
                    // Removing the header first leaves only the new bearer value on the request.
                    request.Headers.Remove(ForgeConstants.AuthorizationHeader);
                    request.Headers.Add(ForgeConstants.AuthorizationHeader, $"Bearer {token}");
                });
    }

    private static DelegatingHandler GetSyncApiTransportExceptionHandler(IServiceProvider sp)
    {
        var formatter = sp.GetRequiredService<IExpectedExceptionDisplayFormatter>();
        // Exceptions thrown by the inner handlers are passed, with their request, to
        // WrapCommonExceptions under the "SyncApi" label and the shared display formatter.
        return new RequestExceptionMessageHandler(new HttpExceptionWrapper((req, ex) =>
                    HttpClientExceptionWrapper.WrapCommonExceptions("SyncApi", req, ex, formatter)));
    }
}

/// <summary>
/// Takes ownership of the injected sync API, so disposing the helper disposes that API. The
/// document, folder and permission feeds share one paging loop.
/// </summary>
internal sealed class SyncClientApiHelper : ISyncClientApiHelper, IDisposable
{
    private readonly IAuthenticator _authenticator;
    private readonly ISyncClientApi _syncClientApi;

    public SyncClientApiHelper(IAuthenticator authenticator, ISyncClientApi syncClientApi)
    {
        _authenticator = authenticator;
        _syncClientApi = syncClientApi;
    }

    public void Dispose()
    {
        _syncClientApi.Dispose();
    }

    public Task<IEnumerable<IDataSyncResponse<Autodesk.HttpClient.Forma.Responses.IDocumentResponse>>> GetDocumentSyncResponsesAsync(string? initialSyncToken,
        CancellationToken cancellationToken)
    {
        return GetResponsesAsync(initialSyncToken, cancellationToken, _syncClientApi.GetDocumentSyncResponseAsync);
    }

    public Task<IEnumerable<IDataSyncResponse<IFolderResponse>>> GetFolderSyncResponsesAsync(string? initialSyncToken,
        CancellationToken cancellationToken)
    {
        return GetResponsesAsync(initialSyncToken, cancellationToken, _syncClientApi.GetFolderSyncResponseAsync);
    }

    public Task<IEnumerable<IDataSyncResponse<IPermissionResponse>>> GetFolderPermissionSyncResponseAsync(string? syncToken,
        CancellationToken cancellationToken)
    {
        return GetResponsesAsync(syncToken, cancellationToken, _syncClientApi.GetFolderPermissionSyncResponseAsync);
    }

    public async Task<ISyncStatuses> GetSyncStatusesAsync(string? folderSyncToken, string? documentSyncToken, string? permissionsSyncToken,
        CancellationToken cancellationToken)
    {
        // One call carries all three tokens, and its results come back tagged by ReferenceId.
        var response = await _syncClientApi.GetSyncStatusAsync(folderSyncToken, documentSyncToken, permissionsSyncToken, cancellationToken).ConfigureAwait(false);
        IDataSyncStatusResult? directoriesResponse = null;
        IDataSyncStatusResult? documentsResponse = null;
        IDataSyncStatusResult? permissionsResponse = null;
        if (response != null)
        {
            // Results are keyed by "folders", "documents" and "permissions", and a missing key
            // leaves that slot null. Two results with the same ReferenceId make ToDictionary
            // throw. A null response leaves all three null.
            var resultsByReferenceId = response.Results.ToDictionary(r => r.ReferenceId, StringComparer.Ordinal);
            resultsByReferenceId.TryGetValue("folders", out directoriesResponse);
            resultsByReferenceId.TryGetValue("documents", out documentsResponse);
            resultsByReferenceId.TryGetValue("permissions", out permissionsResponse);
        }

        // Errors may be null, hence the null-conditional chain; only the permissions error is
        // looked at.
        var permissionsError = response?.Errors?.FirstOrDefault(e => string.Equals(e.ReferenceId, "permissions", StringComparison.Ordinal));
        IPermissionsSyncStatus? permissionsSyncStatus = null;
        // A permissions result wins over an error for the same key. With only an error, the status
        // reports no more data and no overwrite, plus the error title. With neither, the
        // permissions status stays null. A null token becomes an empty string in both built cases.
        if (permissionsResponse != null)
        {
            permissionsSyncStatus = new PermissionsSyncStatus(permissionsSyncToken ?? string.Empty, permissionsResponse.MoreData,
                permissionsResponse.Overwrite, null);
        }
        else if (permissionsError != null)
        {
            permissionsSyncStatus = new PermissionsSyncStatus(permissionsSyncToken ?? string.Empty, false, false,
                new SyncError(permissionsError.ReferenceId, permissionsError.Title));
        }

        // The folder and document statuses are built even when their result is null, each paired
        // with the token that was sent.
        var parentSyncStatus = new SyncStatus(directoriesResponse, folderSyncToken);
        var syncStatus = new SyncStatus(documentsResponse, documentSyncToken);
        return new SyncStatuses(parentSyncStatus, syncStatus, permissionsSyncStatus);
    }

    /// <summary>
    /// Each page's NextSyncToken feeds the next call: token t0 returning MoreData true, then t1
    /// returning MoreData false, gives two responses. The loop also stops after a page with
    /// Overwrite set or on a null response. It stops when the authenticator reports not
    /// authenticated too, so it can return an empty list before any call.
    /// </summary>
    private async Task<IEnumerable<IDataSyncResponse<T>>> GetResponsesAsync<T>(string? initialSyncToken, CancellationToken cancellationToken,
        Func<string?, CancellationToken, Task<IDataSyncResponse<T>?>> getResponseAsyncFunc)
    {
        var responses = new List<IDataSyncResponse<T>>();
        var syncToken = initialSyncToken;
        bool more;
        bool overwrite;
        do
        {
            // This is checked before every page, so losing authentication mid-sync ends paging
            // with the pages already collected.
            if (!_authenticator.IsAuthenticated())
                break;

            var response = await getResponseAsyncFunc(syncToken, cancellationToken).ConfigureAwait(false);
            if (response == null)
                break;
            responses.Add(response);
            syncToken = response.NextSyncToken;
            more = response.MoreData;
            overwrite = response.Overwrite;
        } while (more && !overwrite);

        return responses;
    }
}

internal sealed record SyncError(string ReferenceId, string Title) : ISyncError;

internal sealed partial record SyncStatus(string SyncToken, bool Update, bool Overwrite) : ISyncStatus
{
    private SyncStatus(string? token) : this(null, token)
    {
    }

    public static SyncStatus CreateDefault(string? token)
    {
        return new SyncStatus(token);
    }
}
