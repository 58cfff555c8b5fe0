using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IExecutionContext
{
    IntPtr ParentWindowHandle { get; }

    IEnumerable<KeyValuePair<string, string>> AdditionalInstructions { get; }

    string CommandId { get; }

    Guid WorkflowId { get; }

    IApplicationInfo ExternalApplicationInfo { get; }
}
