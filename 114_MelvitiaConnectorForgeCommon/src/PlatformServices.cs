/*
 * Resolves a service of type T through the factory chosen for the current operating system.
 */
namespace Melvitia.Connector.Forge.Common
{
    public class PlatformServices
    {
        public static T GetInstanceOf<T>()
        {
            return PlatformServicesFactory.GetServicesFactory().GetServiceInstance<T>();
        }

        protected PlatformServices()
        {

        }
    }
}
