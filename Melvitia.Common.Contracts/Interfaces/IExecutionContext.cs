using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IExecutionContext
{
    IntPtr ParentWindowHandle { get; }
    IEnumerable<KeyValuePair<string, string>> AdditionalInstructions { get; }
    string CommandId { get; }
    Guid WorkflowId { get; }
    IApplicationInfo ExternalApplicationInfo { get; }
}
