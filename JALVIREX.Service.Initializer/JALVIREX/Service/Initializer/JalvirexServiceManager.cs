using System.Threading.Tasks;
using JALVIREX.Client.SDK;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Common.Utils;
using JALVIREX.Core;

namespace JALVIREX.Service.Initializer
{
    /// <summary>
    /// Initializes the core in this process, for a host that serves it (custom-hosted mode) or
    /// a client that calls it directly.
    /// </summary>
    public sealed class JalvirexServiceManager
    {
        private JalvirexServiceManager()
        {
        }

        public static JalvirexServiceManager Instance { get; } = new JalvirexServiceManager();

        /// <summary>The core this manager initialized; null when it was initialized otherwise.</summary>
        public JalvirexCoreApi CoreApi { get; private set; }

        /// <summary>
        /// Throws <see cref="AlreadyInitializedException"/> when the process's core was
        /// initialized before, by this manager or by anyone else.
        /// </summary>
        public async Task InitializeCore(CoreInitSettings initSettings)
        {
            if (CoreApi != null || FileOperationManager.InitializationStatus != InitializationStatus.NotInitialized)
            {
                throw new AlreadyInitializedException("JALVIREX core has already been initialized in this process.");
            }

            var coreApi = new JalvirexCoreApi();
            CoreApi = coreApi;
            await coreApi.InitializeAsync(initSettings).ConfigureAwait(false);
        }
    }
}
