// Stand-in for DevExpress.Mvvm.ServiceContainerExtensions (DevExpress WPF controls are not served).
using System;

namespace DevExpress.Mvvm
{
    public static class ServiceContainerExtensions
    {
        public static T GetRequiredService<T>(this IServiceContainer serviceContainer, ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class
        {
            return serviceContainer.GetService<T>(searchMode)
                ?? throw new InvalidOperationException($"The service {typeof(T).Name} is not registered.");
        }
    }
}
