/*
 * Hands out one cached Windows service per requested type. The first request for a type assignable
 * to IDrawingService or IProcessService creates the service and records it in a static map shared
 * by all callers, and later requests return the stored object. Creation and insertion happen under
 * a lock, so concurrent first requests produce a single instance.
 */
namespace Melvitia.Connector.Forge.Common
{
    using Melvitia.Common.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class WindowsServicesFactory : IServicesFactory
    {
        private static readonly Lazy<WindowsServicesFactory> _lazy = new Lazy<WindowsServicesFactory>(() => new WindowsServicesFactory());

        public static WindowsServicesFactory Instance
        {
            get
            {
                return _lazy.Value;
            }
        }

        private static Dictionary<Type, object> _instanceMap = new Dictionary<Type, object>();
        private static readonly object _locker = new object();

        public T GetServiceInstance<T>()
        {
            lock (_locker)
            {
                // Lookup is by the exact requested type, so IProcessService and
                // WindowsProcessService are cached as separate entries with separate instances.
                if (!_instanceMap.Keys.Contains(typeof(T)))
                {
                    if (typeof(IDrawingService).IsAssignableFrom(typeof(T)))
                    {
                        var newService = new WindowsDrawingService();
                        _instanceMap.Add(typeof(T), newService);
                        return (T)(object)newService;
                    }
                    else if (typeof(IProcessService).IsAssignableFrom(typeof(T)))
                    {
                        var newService = new WindowsProcessService();
                        _instanceMap.Add(typeof(T), newService);
                        return (T)(object)newService;
                    }
                    else
                    {
                        // Any other type throws InvalidOperationException and leaves the map
                        // unchanged.
                        throw new InvalidOperationException("unidentifiable type");
                    }
                }
            }
            return (T)_instanceMap[typeof(T)];
        }
    }
}
