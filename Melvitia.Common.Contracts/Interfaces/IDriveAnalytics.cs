using System.Collections.Concurrent;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDriveAnalytics
{
    void Dispose();
}
