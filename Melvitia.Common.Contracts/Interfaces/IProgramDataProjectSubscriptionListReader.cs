using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProgramDataProjectSubscriptionListReader
{
    /// <summary>
    /// Reads the project ids of the machine-wide list; empty when the list is missing or unreadable.
    /// </summary>
    IReadOnlyCollection<string> Read();
}
