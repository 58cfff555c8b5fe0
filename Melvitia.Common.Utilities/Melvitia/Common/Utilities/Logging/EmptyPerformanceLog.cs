using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Utilities.Logging;

/// <summary>The performance log of <see cref="EmptyLogger"/>: times nothing, writes nothing.</summary>
public sealed class EmptyPerformanceLog : IPerformanceLog
{
    public void AddCustomProperties(IEnumerable<KeyValuePair<string, string>> customProperties)
    {
    }

    public void Dispose()
    {
    }
}
