/*
 * Exposes one lazily built wrapper over a filter driver and forwards install, start, stop, file
 * preparation, configuration and the notification receiver to it unchanged. The static Lazy field
 * builds the driver, with a process retriever, the first time Instance is read. DisposeInstance
 * disposes that driver and swaps in a fresh Lazy, so the next read of Instance builds a new
 * wrapper and a new driver.
 */
namespace FileSystemMonitor.Core
{
    using Autodesk.Extensions;
    using Melvitia.Common.Utilities.Process;
    using FileSystemMonitor.Core.EaseFilter;
    using FileSystemMonitor.Core.EaseFilter.WinData;
    using System;
    using System.Collections.Generic;

    internal sealed class FilterDriverApi
    {
        #region ConstructorAndFactoryCreateMethods

        private readonly IFilterDriver _iFilterDriver;

        private FilterDriverApi(IFilterDriver filterDriver)
        {
            Check.IsNotNull(filterDriver, "filterDriver");
            _iFilterDriver = filterDriver;// To used when accessing FilterDriverDotNet to perform management layer activity.
        }

        /// <summary>
        /// Used both for the field's first value and by DisposeInstance, so every reset goes
        /// through the same factory.
        /// </summary>
        private static Lazy<FilterDriverApi> CreateLazyFilterDriverApi() => new Lazy<FilterDriverApi>(CreateFilterDriverApi);

        private static FilterDriverApi CreateFilterDriverApi()
        {
            return new FilterDriverApi(new EaseFilter.FilterDriver(new CachedProcessRetriever()));
        }

        #endregion ConstructorAndFactoryCreateMethods

        #region FilterDriverAPI

        /// <summary>
        /// Not readonly because DisposeInstance replaces it; Instance reads whichever Lazy is
        /// current at the time of the call.
        /// </summary>
        private static Lazy<FilterDriverApi> _lazy = CreateLazyFilterDriverApi();

        public static FilterDriverApi Instance => _lazy.Value;

        public static void DisposeInstance()
        {
            // If Instance was never read there is no driver yet, and reading Value here would
            // create one only to dispose it.
            if (!_lazy.IsValueCreated)
            {
                return;
            }

            if (_lazy.Value._iFilterDriver != null)
            {
                _lazy.Value._iFilterDriver.Dispose();
            }

            // References to the old wrapper taken before this call still point at the disposed
            // driver; only later reads of Instance get the new one.
            _lazy = CreateLazyFilterDriverApi();
        }

        /// <summary>
        /// Write-only: there is no getter, so the current receiver can't be read back through this
        /// class.
        /// </summary>
        public IFilterDriverApiNotifications FilterDriverAPINotificationInterface
        {
            set
            {
                _iFilterDriver.FilterDriverAPINotificationInterface = value;// Setting this is used to identify the recepient of Event API.
            }
        }

        public void Install() => _iFilterDriver.Install();

        public void UnInstall() => _iFilterDriver.UnInstall();

        public void Start() => _iFilterDriver.Start();

        public void Stop() => _iFilterDriver.Stop();

        public bool IsFilterStarted => _iFilterDriver.IsFilterStarted;

        public void PrepareFilesForOpen(IList<string> prepareFiles) => _iFilterDriver.PrepareFilesForOpen(prepareFiles);

        public void SetFilterConfiguration
        (
            IList<MonitorFolder> monitorFolders,
            IList<string> machineUserNames,
            GlobalProcessConfig globalProcessConfig,
            HashSet<ProcessConfig> includedAppConfigs,
            HashSet<ProcessConfig> defaultOverrideAppConfigs,
            HashSet<ProcessConfig> excludedAppConfigs
        ) => _iFilterDriver.SetFilterConfiguration(monitorFolders, machineUserNames, globalProcessConfig, includedAppConfigs, defaultOverrideAppConfigs, excludedAppConfigs);

        #endregion FilterDriverAPI
    }
}
