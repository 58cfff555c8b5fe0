using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IApplicationInfo
{
    int ProcessId { get; }
    string Name { get; }
    string AlternateProcessName { get; }
    Version VersionNumber { get; }
    string Bitness { get; }
}
