using System;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>The request side of a failed HTTP call.</summary>
public sealed class HttpRequestInfo
{
    /// <param name="request">The request as text (empty when no request was made, null when unknown).</param>
    /// <param name="service">The name of the service or action that made the call.</param>
    /// <param name="endpoint">The address that was called.</param>
    public HttpRequestInfo(string? request, string service, Uri? endpoint)
    {
        Request = request;
        Service = service ?? string.Empty;
        Endpoint = endpoint;
    }

    public string? Request { get; }

    public string Service { get; }

    public Uri? Endpoint { get; }
}
