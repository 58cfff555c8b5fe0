using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    /// <summary>
    /// Asks the first provider for an item's output; each provider's callback asks the next one, and
    /// the last one's callback gives the default output.
    /// </summary>
    internal sealed class OutputFromProvidersInOrder<TItem, TOutput>
    {
        private readonly IReadOnlyList<OutputProvider<TItem, TOutput>> _providers;
        private readonly TOutput _defaultOutput;

        public OutputFromProvidersInOrder(IEnumerable<OutputProvider<TItem, TOutput>> providers, TOutput defaultOutput)
        {
            _providers = providers.ToList();
            _defaultOutput = defaultOutput;
        }

        public TOutput GetOutput(TItem item) => GetOutput(item, 0);

        private TOutput GetOutput(TItem item, int index)
            => index < _providers.Count ? _providers[index].GetOutput(item, () => GetOutput(item, index + 1)) : _defaultOutput;
    }
}
