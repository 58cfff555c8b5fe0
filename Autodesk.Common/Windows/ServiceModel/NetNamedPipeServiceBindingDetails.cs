using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>A service on this machine reached through a named pipe (net.pipe://).</summary>
public class NetNamedPipeServiceBindingDetails : WcfServiceBindingDetails
{
    private readonly NetNamedPipeSecurityMode _securityMode;

    public NetNamedPipeServiceBindingDetails(string endpoint, string bindingNamespace, NetNamedPipeSecurityMode securityMode = NetNamedPipeSecurityMode.Transport)
        : base(endpoint, bindingNamespace)
    {
        _securityMode = securityMode;
    }

    protected override string Scheme => "net.pipe";

    public override Binding CreateBinding()
    {
        var binding = new NetNamedPipeBinding(_securityMode)
        {
            Namespace = BindingNamespace,
            MaxReceivedMessageSize = MaxMessageSize,
            MaxBufferPoolSize = MaxMessageSize,
        };
        binding.ReaderQuotas.MaxArrayLength = MaxMessageSize;
        binding.ReaderQuotas.MaxStringContentLength = MaxMessageSize;
        if (IsMono)
            binding.TransferMode = TransferMode.Streamed;
        return binding;
    }
}
