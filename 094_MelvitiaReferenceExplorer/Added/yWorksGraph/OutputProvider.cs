using System;

namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    /// <summary>
    /// One link of a provider chain: gives the output for an item, given a callback that yields the
    /// output of the links after it.
    /// </summary>
    internal sealed class OutputProvider<TItem, TOutput>
    {
        private readonly Func<TItem, Func<TOutput>, TOutput> _getOutput;

        public OutputProvider(Func<TItem, Func<TOutput>, TOutput> getOutput)
        {
            _getOutput = getOutput;
        }

        public TOutput GetOutput(TItem item, Func<TOutput> getCurrentOutput) => _getOutput(item, getCurrentOutput);
    }
}
