using System.Collections.Generic;

namespace Autodesk.Common.Logging;

public static class PerformanceLogExtensions
{
    /// <summary>Adds the given properties to the entry that the log writes when disposed.</summary>
    public static void AddCustomProperties(this IPerformanceLog performanceLog, params KeyValuePair<string, string>[] customProperties) =>
        performanceLog.AddCustomProperties((IEnumerable<KeyValuePair<string, string>>)customProperties);
}
