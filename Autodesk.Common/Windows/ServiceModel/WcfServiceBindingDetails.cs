using System;
using System.ServiceModel.Channels;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>The part of the binding details that all transports share: the endpoint and its address.</summary>
public abstract class WcfServiceBindingDetails : IWcfServiceBindingDetails
{
    /// <summary>The largest message either side takes (the WCF default of 64 KB is too small for lists of files).</summary>
    internal const int MaxMessageSize = int.MaxValue;

    protected WcfServiceBindingDetails(string endpoint, string bindingNamespace)
    {
        if (string.IsNullOrWhiteSpace(endpoint))
            throw new ArgumentException("The endpoint can't be empty.", nameof(endpoint));
        Endpoint = endpoint;
        BindingNamespace = bindingNamespace ?? throw new ArgumentNullException(nameof(bindingNamespace));
    }

    public string Endpoint { get; }

    public string BindingNamespace { get; }

    public virtual Uri EndpointAddress => new Uri(Endpoint.StartsWith("://", StringComparison.Ordinal) ? Scheme + Endpoint : Endpoint);

    protected abstract string Scheme { get; }

    public abstract Binding CreateBinding();

    /// <summary>True under Mono, whose named pipes and TCP channels need streamed transfer for a call to go through.</summary>
    internal static bool IsMono => Type.GetType("Mono.Runtime") != null;
}
