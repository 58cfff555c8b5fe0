using System;

namespace Melvitia.Common.Utilities.DependencyInjection;

public sealed class KeyedServiceType<TKey, TService> : IKeyedServiceType<TKey, TService>
{
    public KeyedServiceType(TKey key, Type serviceType)
    {
        if (serviceType is null)
        {
            throw new ArgumentNullException(nameof(serviceType));
        }

        if (!typeof(TService).IsAssignableFrom(serviceType))
        {
            throw new ArgumentException($"{serviceType} does not implement {typeof(TService)}.", nameof(serviceType));
        }

        Key = key;
        ServiceType = serviceType;
    }

    public TKey Key { get; }

    public Type ServiceType { get; }
}
