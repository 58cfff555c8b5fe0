/*
 * Sends one "download entity" activity event for a file lineage to a project's activities
 * batch-create endpoint, using a named HttpClient pipeline and a bearer token from the
 * authenticator. TryDeliverAsync reports the outcome as a bool instead of throwing. A 403 whose
 * body carries the "not allowed" text marks the project in the shared project filter, while every
 * other failure is only logged. The constructor subscribes to the authenticator's login event and
 * Dispose unsubscribes it. The handler empties the filter whenever the user is authenticated
 * again, so disabled projects get another attempt after a login.
 */
namespace Melvitia.RemoteFileSystem.Forma.ActivityService;

using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common;
using Melvitia.RemoteFileSystem.Contracts;

using FluentHttpClient;

using Newtonsoft.Json;

internal sealed class ActivityServiceClient : IActivityServiceClient, IActivityServiceDelivery, IDisposable
{
    /// <summary>
    /// Also names the logger context, so the client and its log entries share this one name.
    /// </summary>
    public const string HttpPipelineName = "ActivityService";

    private readonly HttpClient _httpClient;
    private readonly IAuthenticator _authenticator;
    private readonly IActivityServiceProjectFilter _projectFilter;
    private readonly ILogger _logger;

    public ActivityServiceClient(
        IHttpClientFactory httpClientFactory,
        IAuthenticator authenticator,
        IActivityServiceProjectFilter projectFilter,
        ILogger logger)
    {
        _httpClient = httpClientFactory.CreateClient(HttpPipelineName);
        _authenticator = authenticator;
        _projectFilter = projectFilter;
        _logger = logger.CreateContextLogger(new[] { HttpPipelineName }, null);
        // While this handler stays attached, the authenticator keeps a reference to this instance,
        // and only Dispose removes it.
        _authenticator.LoginStatusChanged += OnLoginStatusChanged;
    }

    public async Task RecordDownloadAsync(string lineageUrn, string projectId)
    {
        // The bool from TryDeliverAsync is discarded here and no cancellation token is passed, so
        // callers of this path get no signal of a failed send.
        await this.TryDeliverAsync(lineageUrn, projectId, CancellationToken.None).ConfigureAwait(false);
    }

    public async Task<bool> TryDeliverAsync(string lineageUrn, string projectId, CancellationToken ct)
    {
        try
        {
            // Each call produces a payload with exactly one attribute entry, although the endpoint
            // accepts a batch.
            var payload = BuildPayload(lineageUrn);
            var json = JsonConvert.SerializeObject(payload);

            // Builds the route projects/{projectId}/activities/files:batch-create and asks the
            // authenticator for a token on every send, not once per instance.
            var response = await _httpClient
                .UsingRoute("projects")
                .UsingRoutePart(projectId)
                .UsingRoutePart("activities")
                .UsingRoutePart("files:batch-create")
                .WithOAuthBearerToken(_authenticator.GetOAuth2AccessToken())
                .WithContent(new StringContent(json, Encoding.UTF8, "application/json"))
                .SendAsync(HttpMethod.Post, ct)
                .ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                // 403 "Download entity is not allowed" = activitystream is not enabled for this project.
                // Add it to the disabled set and stop sending events to prevent spamming the log.
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    // The response body is read only for a 403, since it is needed to tell the
                    // disabled-project case apart from other refusals.
                    var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Matching is a case-insensitive substring search, so any 403 body that
                    // contains this phrase, in any casing, disables the project.
                    if (body.IndexOf("Download entity is not allowed", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        _projectFilter.MarkDisabled(projectId);
                        _logger.Log(
                            LogType.Information,
                            "ActivityService logging is disabled for project {ProjectId}. Response body: {Body}",
                            projectId,
                            body);
                    }
                    else
                    {
                        // A 403 without the phrase leaves the project enabled, so later events for
                        // it are still sent.
                        _logger.Log(
                            LogType.Warning,
                            "ActivityService batch create returned 403 for {LineageUrn} in {ProjectId}: {Body}",
                            lineageUrn,
                            projectId,
                            body);
                    }
                    // Both 403 branches return false without marking anything delivered.
                    return false;
                }

                _logger.Log(
                    LogType.Warning,
                    "ActivityService batch create returned {StatusCode} for {LineageUrn} in {ProjectId}",
                    (int)response.StatusCode,
                    lineageUrn,
                    projectId);
                // Any other non-success status, such as 500, is logged with its numeric code and
                // reported as false.
                return false;
            }

            _logger.Log(LogType.Debug, "ActivityService recorded download for {LineageUrn}", lineageUrn);
            return true;
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // This rethrows only when the caller's own token was cancelled. A cancellation from
            // elsewhere, such as an HttpClient timeout while ct is not cancelled, falls through to
            // the general catch below.
            throw;
        }
        catch (Exception ex)
        {
            _logger.Log(
                LogType.Warning,
                null,
                null,
                ex,
                "ActivityService call failed for {LineageUrn}",
                lineageUrn);
            // Failures in serialization, token retrieval or transport all end here, so callers
            // only ever see false.
            return false;
        }
    }

    private void OnLoginStatusChanged(object? sender, EventArgs e)
    {
        if (_authenticator.IsAuthenticated())
        {
            // Clearing happens only when the new status is authenticated, so a logout leaves the
            // disabled set as it is.
            _projectFilter.Clear();
        }
    }

    public void Dispose()
    {
        _authenticator.LoginStatusChanged -= OnLoginStatusChanged;
    }

    /// <summary>
    /// Json.NET serializes the anonymous object with the property names as written, giving
    /// {"verb":"DOWNLOAD_ENTITY","source":"DESKTOP_CONNECTOR","attributes":[{"entityUrn":&lt;urn&gt;}]}.
    /// </summary>
    private static object BuildPayload(string lineageUrn) =>
        new
        {
            verb = "DOWNLOAD_ENTITY",
            source = "DESKTOP_CONNECTOR",
            attributes = new[]
            {
                new { entityUrn = lineageUrn },
            },
        };
}
