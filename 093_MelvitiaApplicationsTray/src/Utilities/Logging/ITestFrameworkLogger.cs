using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    /// <summary>
    /// Receives log entries, as name-value pairs, for a test framework that drives the tray.
    /// </summary>
    public interface ITestFrameworkLogger
    {
        void LogForTest(KeyValuePair<string, string>[] keyValuePairs);
    }
}
