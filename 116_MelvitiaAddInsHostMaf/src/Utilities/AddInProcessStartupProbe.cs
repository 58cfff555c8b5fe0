using System.AddIn.Hosting;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Melvitia.AddIns.Host.Maf.Utilities
{
    /// <summary>
    /// Starts and then shuts down one throwaway add-in process at construction, to detect early
    /// whether add-in processes can start at all.
    /// </summary>
    internal sealed class AddInProcessStartupProbe : IAddInProcessStartupProbe
    {
        public AddInProcessStartupProbe(IAddInUtils addInUtils)
        {
            // Run the probe in a background thread since AddInProcess.Start may be long-running
            _probeTask = Task.Run(() => RunProbe(addInUtils));
        }

        public Task<AddInException> GetStartupExceptionAsync()
        {
            // As long as the caller is not blocked for longer than the startup timeout, then Task.Wait
            // won't throw an AggregateException. Other exceptions from the probe should be captured.
            // Therefore, this Task should always complete normally.
            return _probeTask;
        }

        /// <summary>
        /// Returns the startup failure, or null on success. The probe process is shut down either
        /// way.
        /// </summary>
        private static AddInException RunProbe(IAddInUtils addInUtils)
        {
            IAddInProcess probe = null;
            try
            {
                probe = addInUtils.CreateAddInProcessWithRetryStart();
                return null;
            }
            catch (AddInException ex)
            {
                return ex;
            }
            finally
            {
                // If possible, Dispose the local probe process instead of Process.Kill as it cleans up
                // with less side effects.
                probe?.Shutdown();
            }
        }

        private readonly Task<AddInException> _probeTask;
    }
}
