// Stand-in for DevExpress.Mvvm.ServiceContainer (DevExpress WPF controls are not served): keeps the
// services registered for one owner; there are no parent containers here, so every search mode looks
// at the owner's own services.
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm
{
    public class ServiceContainer : IServiceContainer
    {
        private readonly List<object> _services = new List<object>();

        public ServiceContainer(object owner)
        {
            Owner = owner;
        }

        public object Owner { get; }

        public void RegisterService(object service)
        {
            lock (_services)
            {
                _services.Remove(service);
                _services.Add(service);
            }
        }

        public T? GetService<T>(ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class
        {
            lock (_services)
            {
                return _services.OfType<T>().LastOrDefault();
            }
        }
    }
}
