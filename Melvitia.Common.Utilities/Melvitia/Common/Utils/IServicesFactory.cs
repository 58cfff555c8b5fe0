namespace Melvitia.Common.Utils;

/// <summary>Gives the platform's implementation of a service.</summary>
public interface IServicesFactory
{
    T GetServiceInstance<T>();
}
