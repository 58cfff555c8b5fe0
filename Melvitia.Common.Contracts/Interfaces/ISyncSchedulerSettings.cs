using System;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncSchedulerSettings
{
    TimeSpan GetProjectActivityPriorityThreshold();

    TimeSpan GetNonPriorityPollingInterval();

    TimeSpan GetHighPriorityPollingInterval();

    TimeSpan GetIdlePollingInterval();

    int GetMaxNumHighPriority();
}
