using System;

namespace Melvitia.Connector.Forge.Common.Throttling
{
    /// <summary>
    /// Upload throttling values; a null value leaves the choice to the other source of settings.
    /// </summary>
    public interface IThrottlingSettings
    {
        int? MaxConcurrentFileTransfers { get; }

        int? ThrottledConcurrentFileTransfers { get; }

        long? MaximumFileSizeForUpload { get; }

        int? MaximumNumberOfUploadsPerPeriod { get; }

        TimeSpan? PeriodForMaximumUploadCountReset { get; }
    }
}
