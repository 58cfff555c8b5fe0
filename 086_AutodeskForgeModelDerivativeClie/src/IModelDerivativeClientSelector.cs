using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client {
    /// <summary>
    /// Selector interface for use by the IManifestDownloader.
    /// </summary>
    public interface IModelDerivativeClientSelector {
        /// <summary>
        /// Returns a model derivative client that is configured to work against a given URNs DM location.
        /// </summary>
        /// <param name="urn">The URN to look for to ascertain the region.</param>
        /// <returns>A guaranteed-configured client.</returns>
        IModelDerivativeClient GetClient(Urn urn);
    }
}
