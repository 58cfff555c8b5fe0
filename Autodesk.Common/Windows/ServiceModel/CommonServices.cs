using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Autodesk.Common.Logging;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>Makes WCF hosts (and client bindings) for services reached through one set of binding details.</summary>
public class CommonServices
{
    public CommonServices(IWcfServiceBindingDetails bindingDetails)
    {
        BindingDetails = bindingDetails ?? throw new ArgumentNullException(nameof(bindingDetails));
    }

    public IWcfServiceBindingDetails BindingDetails { get; }

    /// <summary>
    /// A host that serves the one given object as <typeparamref name="TInterface"/> at the
    /// binding's address. Start it with <see cref="WcfServiceHost.StartAsync"/>.
    /// </summary>
    /// <param name="service">The service object; every call goes to it.</param>
    /// <param name="logger">Where the host logs; null for no log.</param>
    /// <param name="includeExceptionDetailInFaults">Whether faults sent back carry the exception's details.</param>
    /// <param name="allowConcurrentCalls">Whether the object takes calls on several threads at once (else one at a time).</param>
    /// <param name="serviceBehaviors">More behaviours for the service.</param>
    public WcfServiceHost CreateHost<TInterface>(object service, ILogger? logger, bool includeExceptionDetailInFaults = false,
        bool allowConcurrentCalls = false, IEnumerable<IServiceBehavior>? serviceBehaviors = null)
    {
        if (service == null)
            throw new ArgumentNullException(nameof(service));
        if (!(service is TInterface))
            throw new ArgumentException($"The service doesn't implement {typeof(TInterface).Name}.", nameof(service));
        var host = new ServiceHost(service);
        var behavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
        if (behavior == null)
        {
            behavior = new ServiceBehaviorAttribute();
            host.Description.Behaviors.Add(behavior);
        }
        behavior.InstanceContextMode = InstanceContextMode.Single;
        behavior.ConcurrencyMode = allowConcurrentCalls ? ConcurrencyMode.Multiple : ConcurrencyMode.Single;
        behavior.IncludeExceptionDetailInFaults = includeExceptionDetailInFaults;
        foreach (var extra in serviceBehaviors ?? Enumerable.Empty<IServiceBehavior>())
            host.Description.Behaviors.Add(extra);
        host.AddServiceEndpoint(typeof(TInterface), BindingDetails.CreateBinding(), BindingDetails.EndpointAddress);
        return new WcfServiceHost(host, logger);
    }

}
