using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using Autodesk.Common;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IApplicationInfo
{
    int ProcessId { get; }

    string Name { get; }

    string AlternateProcessName { get; }

    Version VersionNumber { get; }

    string Bitness { get; }
}
