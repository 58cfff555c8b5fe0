using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// The filter of files offered for upload or copy: the sync file name filters plus the files that
    /// stay online only.
    /// </summary>
    public sealed class UploadFileFilter : IFileNameFilter
    {
        private readonly IReadOnlyList<IFileNameFilter> _filters;

        public UploadFileFilter(IEnumerable<IFileNameFilter> fileNameFilters, OnlineOnlyFileNameFilter onlineOnlyFileNameFilter)
        {
            _filters = fileNameFilters.Append(onlineOnlyFileNameFilter).ToList();
        }

        public bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly) =>
            _filters.Any(filter => filter.ShouldFilter(fullPath, nameOnly, extensionOnly));
    }
}
