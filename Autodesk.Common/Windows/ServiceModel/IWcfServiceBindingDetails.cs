using System;
using System.ServiceModel.Channels;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>How a WCF service is reached: its binding and its address.</summary>
public interface IWcfServiceBindingDetails
{
    /// <summary>The endpoint as given (its scheme may be left off, as in "://localhost/Vendor/Service").</summary>
    string Endpoint { get; }

    /// <summary>The XML namespace of the binding.</summary>
    string BindingNamespace { get; }

    /// <summary>The full address of the endpoint, with the binding's scheme.</summary>
    Uri EndpointAddress { get; }

    Binding CreateBinding();
}
