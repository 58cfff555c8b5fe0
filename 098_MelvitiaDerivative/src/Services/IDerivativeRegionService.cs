namespace Melvitia.Derivative.Services
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The region whose storage holds a design's derivatives.
    /// </summary>
    public interface IDerivativeRegionService
    {
        Task<string> GetAvailableRegionAsync(string urn, CancellationToken cancellationToken);
    }
}
