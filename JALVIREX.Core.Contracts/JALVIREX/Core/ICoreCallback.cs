using System;
using System.Threading;

namespace JALVIREX.Core
{
    /// <summary>
    /// The host's side of an add-in's start-up callback: the add-in calls StartupComplete, the host waits for it.
    /// </summary>
    public interface ICoreCallback : JALVIREX.AddIns.Contracts.ICoreCallback, IDisposable
    {
        bool WaitForAddInStartupToComplete(TimeSpan timeout);

        WaitHandle GetWaitHandleForStartupComplete();
    }
}
