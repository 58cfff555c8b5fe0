namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// The feature switches a Cloud Files drive reads.
    /// </summary>
    internal interface ICloudFileApiDriveSettings
    {
        /// <summary>A drive folder that is not empty may be registered again as a sync root.</summary>
        bool AllowSyncRootReregistration { get; }

        /// <summary>The drive scans its workspace for required hydrations and dehydrations.</summary>
        bool UseScanning { get; }
    }
}
