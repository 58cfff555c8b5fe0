/*
 * Immutable result pairing a non-null collection of placeholder metadata with a flag that disables
 * on-demand population; a null collection throws.
 */
using System.Collections.Generic;

namespace CloudFileApi
{
    public sealed class GetPlaceholdersResponse
    {
        public GetPlaceholdersResponse(IReadOnlyCollection<PlaceholderMetadata> placeholders, bool disableOnDemandPopulation)
        {
            Placeholders = placeholders ?? throw new System.ArgumentNullException(nameof(placeholders));
            DisableOnDemandPopulation = disableOnDemandPopulation;
        }

        public IReadOnlyCollection<PlaceholderMetadata> Placeholders { get; }

        public bool DisableOnDemandPopulation { get; }
    }
}
