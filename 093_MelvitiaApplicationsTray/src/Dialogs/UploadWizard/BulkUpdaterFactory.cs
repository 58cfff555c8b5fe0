using DevExpress.Mvvm;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// This factory is used to instantiate an <see cref="IBulkUpdater"/> instance.
    /// </summary>
    internal sealed class BulkUpdaterFactory : IBulkUpdaterFactory
    {
        /// <summary>
        /// Each call wraps the given container; the real updater is resolved only when it is first
        /// used.
        /// </summary>
        public IBulkUpdater Create(IServiceContainer serviceContainer)
        {
            return new LazyServiceContainerBulkUpdater(serviceContainer);
        }
    }
}
