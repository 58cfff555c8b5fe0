using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellMenuItem
{
    string Name { get; }
    string Id { get; }
    bool IsDefault { get; }
    bool IsChecked { get; }
    bool IsEnabled { get; }
}
