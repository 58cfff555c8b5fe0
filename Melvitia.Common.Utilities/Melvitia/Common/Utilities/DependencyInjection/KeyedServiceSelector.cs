using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Utilities.DependencyInjection;

/// <summary>
/// Picks, among the registered implementations of TService, the one mapped to a key. Every
/// known key must have exactly one mapping; that is checked at construction.
/// </summary>
public sealed class KeyedServiceSelector<TKey, TService> : IKeyedServiceSelector<TKey, TService>
{
    private readonly Dictionary<TKey, TService> _byKey = new Dictionary<TKey, TService>();

    public KeyedServiceSelector(IEnumerable<IKeyedServiceType<TKey, TService>> keyedServiceTypes, IEnumerable<TService> services, IEnumerable<TKey> allKeys)
    {
        var serviceList = services.ToList();
        foreach (var keyed in keyedServiceTypes)
        {
            var service = serviceList.FirstOrDefault(s => s != null && s.GetType() == keyed.ServiceType);
            if (service == null)
            {
                throw new InvalidOperationException($"No {typeof(TService).Name} of type {keyed.ServiceType} is registered for key '{keyed.Key}'.");
            }

            if (_byKey.ContainsKey(keyed.Key))
            {
                throw new InvalidOperationException($"Key '{keyed.Key}' is mapped more than once for {typeof(TService).Name}.");
            }

            _byKey.Add(keyed.Key, service);
        }

        var missing = allKeys.Where(k => !_byKey.ContainsKey(k)).ToList();
        if (missing.Count > 0)
        {
            throw new InvalidOperationException($"No {typeof(TService).Name} is mapped for: {string.Join(", ", missing)}.");
        }
    }

    public TService Select(TKey key)
        => _byKey.TryGetValue(key, out var service)
            ? service
            : throw new KeyNotFoundException($"No {typeof(TService).Name} is mapped for '{key}'.");
}
