using System;
using Autodesk.Extensions;
using DevExpress.Mvvm;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// An implementation of <see cref="IBulkUpdater"/> that lazily resolves an <see cref="IBulkUpdater"/>
    /// from a <see cref="IServiceContainer"/> upon first usage.
    /// </summary>
    internal sealed class LazyServiceContainerBulkUpdater : IBulkUpdater
    {
        private readonly Lazy<IBulkUpdater> _lazyBulkUpdater;

        public LazyServiceContainerBulkUpdater(IServiceContainer serviceContainer)
        {
            Check.IsNotNull(serviceContainer, nameof(serviceContainer));
            // The service is looked up in the local container first; the Lazy is not thread-safe
            // (false), so it must be used from one thread.
            _lazyBulkUpdater = new(() =>
                serviceContainer.GetRequiredService<IBulkUpdater>(ServiceSearchMode.PreferLocal), false);
        }

        /// <summary>
        /// Reading IsUpdating never forces resolution: before first use it reports false.
        /// </summary>
        public bool IsUpdating => _lazyBulkUpdater.IsValueCreated && _lazyBulkUpdater.Value.IsUpdating;

        public IDisposable BeginUpdate()
        {
            return _lazyBulkUpdater.Value.BeginUpdate();
        }
    }
}
