using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class OperatingSystemInfo : IOperatingSystemInfo
    {
        /// <summary>Copies a contract value into a wire message.</summary>
        public static OperatingSystemInfo From(IOperatingSystemInfo info) =>
            info as OperatingSystemInfo ?? new OperatingSystemInfo { Name = info.Name ?? string.Empty, FileSize = info.FileSize };
    }
}
