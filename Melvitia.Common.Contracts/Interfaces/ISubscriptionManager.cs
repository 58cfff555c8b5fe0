using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISubscriptionManager
{
    event EventHandler? SubscriptionInitializationEnded;

    int ProjectSubscriptionLimit { get; }

    IReadOnlyCollection<string> GetActiveCWProjectIds();

    Task StopAllSyncAsync();

    Task ResetAsync(CancellationToken ct);
}
