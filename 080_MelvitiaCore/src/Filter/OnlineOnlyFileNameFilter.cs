using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Filters the files that stay online only and are never sent from the local disk.
    /// </summary>
    public sealed class OnlineOnlyFileNameFilter : IFileNameFilter
    {
        private readonly IOnlineOnlyFileService _onlineOnlyFileService;

        public OnlineOnlyFileNameFilter(IOnlineOnlyFileService onlineOnlyFileService)
        {
            _onlineOnlyFileService = onlineOnlyFileService;
        }

        public bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly) =>
            _onlineOnlyFileService.IsOnlineOnlyFile(new FilePath(fullPath));
    }
}
