using System;
using System.Collections.Generic;

namespace Autodesk.Common.Logging;

/// <summary>A timed log entry, written with its duration when disposed.</summary>
public interface IPerformanceLog : IDisposable
{
    void AddCustomProperties(IEnumerable<KeyValuePair<string, string>> customProperties);
}
