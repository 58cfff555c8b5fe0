using System;

namespace Melvitia.Common.Utilities.DependencyInjection;

/// <summary>Says which implementation of TService serves a key.</summary>
public interface IKeyedServiceType<out TKey, out TService>
{
    TKey Key { get; }

    Type ServiceType { get; }
}
