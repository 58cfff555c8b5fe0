using DevExpress.Mvvm;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// This factory will construct a service container that creates and manages instances of services.
    /// </summary>
    internal sealed class ServiceContainerFactory : IServiceContainerFactory
    {
        /// <summary>
        /// Each call returns a new container owned by the given object.
        /// </summary>
        public IServiceContainer Create(object owner)
        {
            return new ServiceContainer(owner);
        }
    }
}
