namespace Melvitia.Derivative.Workflows.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;
    using Melvitia.Derivative.Workflows.Models;

    /// <summary>
    /// Waits for a registered translation to end and tells how it ended.
    /// </summary>
    public interface IStatusMonitor
    {
        Task<TranslationStatus> MonitorStatusAsync(string urn, string type, string? optionsId, CancellationToken cancellationToken);
    }
}
