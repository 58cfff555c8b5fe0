using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncSchedulerAnalyticsRecorder
{
    void LogAnalytics(Func<(int numHighPriority, int numNonPriority)> analyticsGatherer);
}
