namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>The shell component's licence of one drive.</summary>
    internal sealed class DriveLicenseInformation
    {
        public DriveLicenseInformation(string? rtk, string proxyId)
        {
            Rtk = rtk;
            ProxyId = proxyId;
        }

        /// <summary>The component's runtime licence key; null when none is configured.</summary>
        public string? Rtk { get; }

        /// <summary>The id the drive's native proxy binaries are named after.</summary>
        public string ProxyId { get; }
    }
}
