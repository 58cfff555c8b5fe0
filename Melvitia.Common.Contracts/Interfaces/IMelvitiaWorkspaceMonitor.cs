using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaWorkspaceMonitor
{
}
