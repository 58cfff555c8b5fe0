using System.Collections.Generic;
using System.Linq;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Result of collecting references: resolved items and links, unresolved links and per-provider
    /// failures.
    /// </summary>
    public class GetReferenceResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetReferenceResponse"/> class.
        /// </summary>
        /// <param name="items">A collection of items that were referenced.</param>
        /// <param name="references">A collection of references.</param>
        /// <param name="missingReferences">A collection of references that could not be resolved by the provider.</param>
        /// <param name="referenceErrors">List of references that failed due to exceptions.</param>
        public GetReferenceResponse(IEnumerable<Item> items, IEnumerable<Reference> references, IEnumerable<MissingReference> missingReferences, IEnumerable<GetReferenceError> referenceErrors)
        {
            Items = items;
            References = references;
            ReferenceErrors = referenceErrors;
            // Missing references and errors may stay null when the two-argument constructor is
            // used.
            MissingReferences = missingReferences;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetReferenceResponse"/> class.
        /// </summary>
        /// <param name="items">A collection of items that were referenced.</param>
        /// <param name="references">A collection of references.</param>
        public GetReferenceResponse(IEnumerable<Item> items, IEnumerable<Reference> references)
            : this(items, references, null, null)
        {
        }

        /// <summary>
        /// List of <see cref="Item"/> that were referenced.
        /// </summary>
        public IEnumerable<Item> Items { get; set; }

        /// <summary>
        /// List of <see cref="Item"/> that were already in the dependency files' workspace.
        /// </summary>
        internal IEnumerable<Item> ItemsAlreadyInTargetWorkspace { get; set; }

        /// <summary>
        /// List of <see cref="Reference"/> that were retrieved from the dependency files.
        /// </summary>
        public IEnumerable<Reference> References { get; set; }

        /// <summary>
        /// List of <see cref="MissingReference"/> that were not accessible by the reference providers.
        /// </summary>
        public IEnumerable<MissingReference> MissingReferences { get; set; }

        /// <summary>
        /// List of <see cref="GetReferenceError"/> that were not collected by the reference providers due to failure.
        /// </summary>
        public IEnumerable<GetReferenceError> ReferenceErrors { get; set; }

        /// <summary>
        /// Each collection is converted on its own and a null stays null, so providers may leave
        /// any of them unset.
        /// </summary>
        internal ProviderViews.GetReferenceResponse ToProviderViews()
        {
            return new ProviderViews.GetReferenceResponse(Items?.ToProviderViews().ToArray(),
                References?.Select(r => r.ToProviderViews()).ToArray(),
                MissingReferences?.Select(r => r.ToProviderViews()).ToArray(),
                ReferenceErrors?.Select(r => r.ToProviderViews()).ToArray(),
                ItemsAlreadyInTargetWorkspace?.ToProviderViews().ToArray());
        }
    }
}
