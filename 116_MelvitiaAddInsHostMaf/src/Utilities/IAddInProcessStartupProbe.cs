using System.Threading.Tasks;

namespace Melvitia.AddIns.Host.Maf.Utilities
{
    /// <summary>
    /// Tells whether a throwaway add-in process could be started.
    /// </summary>
    public interface IAddInProcessStartupProbe
    {
        /// <summary>
        /// The start-up failure, or null when the probe process started.
        /// </summary>
        Task<AddInException> GetStartupExceptionAsync();
    }
}
