namespace FileSystemMonitor.Core
{
    public partial class GlobalProcessConfig
    {
        /// <summary>
        /// Either part may be null: the configuration then sets no global interval or no global filters.
        /// </summary>
        public GlobalProcessConfig(AutoSync autoSync, Filters filtersConfig)
        {
            AutoSyncInfo = autoSync;
            FiltersConfigInfo = filtersConfig;
        }
    }
}
