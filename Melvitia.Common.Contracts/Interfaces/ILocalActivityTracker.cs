using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILocalActivityTracker
{
    IDisposable CreateLocalActivity();

    Task<bool> WaitUntilNoLocalActivityAsync(CancellationToken ct);
}
