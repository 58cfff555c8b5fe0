namespace Melvitia.Derivative.Workflows.Interfaces
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Registers a design's export with the derivative service; true when the service took it.
    /// </summary>
    public interface IAtfxTranslationRegistrar
    {
        Task<bool> RegisterTranslationAsync(string sourceUrn, JObject? exportObject, IDictionary<string, object>? customParameters, CancellationToken cancellationToken);
    }
}
