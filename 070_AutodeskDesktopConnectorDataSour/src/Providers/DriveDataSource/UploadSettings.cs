/*
 * Holds upload thread settings and copies them into the provider-view UploadSettings type through
 * ToProviderViews.
 */
using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    public class UploadSettings
    {
        private const int DefaultNumberOfThreads = 3;
        public int NumberOfThreads { get; set; }
        public string MessageIfThreadsAreZero { get; set; }
        /// <summary>
        /// Values are stored as given with no range check, so a zero or negative count passes
        /// straight through to ToProviderViews.
        /// </summary>
        public UploadSettings(int numberOfThreads, string messageIfThreadsAreZero)
        {
            NumberOfThreads = numberOfThreads;
            MessageIfThreadsAreZero = messageIfThreadsAreZero;
        }
        /// <summary>
        /// Uses DefaultNumberOfThreads, which is 3, with no message for the zero-thread case.
        /// </summary>
        public UploadSettings() : this(DefaultNumberOfThreads, null) { }
        internal V1500.UploadSettings ToProviderViews()
        {
            return new V1500.UploadSettings(NumberOfThreads, MessageIfThreadsAreZero);
        }
    }
}
