/*
 * Hands out one cached macOS service per requested type. The first request for a type assignable
 * to IDrawingService or IProcessService builds the service, stores it in a static map and returns
 * it, and later requests return the stored object. Lookup, insert and read all happen under one
 * lock, so concurrent first requests create only one instance.
 */
namespace Melvitia.Connector.Forge.Common
{
    using Melvitia.Common.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class OsxServicesFactory : IServicesFactory
    {
        private static readonly Lazy<OsxServicesFactory> _lazy = new Lazy<OsxServicesFactory>(() => new OsxServicesFactory());

        public static OsxServicesFactory Instance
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
                // Keyed by the exact requested T, so asking for IDrawingService and then
                // OsxDrawingService builds two separate instances.
                if (!_instanceMap.Keys.Contains(typeof(T)))
                {
                    if (typeof(IDrawingService).IsAssignableFrom(typeof(T)))
                    {
                        var newService = new OsxDrawingService();
                        _instanceMap.Add(typeof(T), newService);
                        return (T)(object)newService;
                    }
                    else if (typeof(IProcessService).IsAssignableFrom(typeof(T)))
                    {
                        var newService = new OsxProcessService();
                        _instanceMap.Add(typeof(T), newService);
                        return (T)(object)newService;
                    }
                    else
                    {
                        // Any other type, for example string, throws and nothing is cached.
                        throw new InvalidOperationException("unidentifiable type");
                    }
                }
                return (T)_instanceMap[typeof(T)];
            }
        }
    }
}
