namespace FileSystemMonitor.Core.EaseFilter
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The management side of the file system filter driver.
    /// </summary>
    internal interface IFilterDriver : IDisposable
    {
        IFilterDriverApiNotifications FilterDriverAPINotificationInterface { set; }

        bool IsFilterStarted { get; }

        void Install();

        void UnInstall();

        void Start();

        void Stop();

        void PrepareFilesForOpen(IList<string> prepareFiles);

        void SetFilterConfiguration(
            IList<MonitorFolder> monitorFolders,
            IList<string> machineUserNames,
            GlobalProcessConfig globalProcessConfig,
            HashSet<ProcessConfig> includedAppConfigs,
            HashSet<ProcessConfig> defaultOverrideAppConfigs,
            HashSet<ProcessConfig> excludedAppConfigs);
    }
}
