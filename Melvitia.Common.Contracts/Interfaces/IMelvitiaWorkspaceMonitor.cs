using System.Collections.Concurrent;
using System.Diagnostics;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaWorkspaceMonitor
{
}
