using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>A service reached through TCP (net.tcp://host:port/path).</summary>
public class NetTcpServiceBindingDetails : WcfServiceBindingDetails
{
    private readonly TcpEndpointPorts _endpointPorts;
    private readonly SecurityMode _securityMode;
    private readonly TcpClientCredentialType _clientCredentialType;

    public NetTcpServiceBindingDetails(string endpoint, TcpEndpointPorts endpointPorts, string bindingNamespace,
        SecurityMode securityMode = SecurityMode.None, TcpClientCredentialType clientCredentialType = TcpClientCredentialType.None)
        : base(endpoint, bindingNamespace)
    {
        _endpointPorts = endpointPorts ?? throw new ArgumentNullException(nameof(endpointPorts));
        _securityMode = securityMode;
        _clientCredentialType = clientCredentialType;
    }

    protected override string Scheme => "net.tcp";

    /// <summary>The address with the port put in when the endpoint doesn't name one.</summary>
    public override Uri EndpointAddress
    {
        get
        {
            var address = base.EndpointAddress;
            return address.IsDefaultPort || address.Port <= 0
                ? new UriBuilder(address) { Port = _endpointPorts.Port }.Uri
                : address;
        }
    }

    public override Binding CreateBinding()
    {
        var binding = new NetTcpBinding(_securityMode)
        {
            Namespace = BindingNamespace,
            MaxReceivedMessageSize = MaxMessageSize,
            MaxBufferPoolSize = MaxMessageSize,
        };
        binding.Security.Transport.ClientCredentialType = _clientCredentialType;
        binding.ReaderQuotas.MaxArrayLength = MaxMessageSize;
        binding.ReaderQuotas.MaxStringContentLength = MaxMessageSize;
        return binding;
    }
}
