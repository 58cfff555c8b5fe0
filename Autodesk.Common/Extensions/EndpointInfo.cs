using System;

namespace Autodesk.Common.Extensions;

/// <summary>The service addresses of one server environment; derived classes fill them from their settings.</summary>
public abstract class EndpointInfo
{
    /// <summary>The server environments, in the order of the settings' environment names.</summary>
    public enum EndpointType
    {
        Production,
        Staging,
        Development,
    }

    protected EndpointInfo(EndpointType environment)
    {
        Environment = environment;
    }

    public EndpointType Environment { get; }

    public Uri? WipUri { get; protected set; }

    public Uri? ApigeeUri { get; protected set; }

    public Uri? OxygenUri { get; protected set; }

    public Uri? DerivativeServiceUri { get; protected set; }
}
