using System;
using System.Collections.Concurrent;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockTracker
{
    event EventHandler<LockStateEventArgs> LockStateChanged;

    event EventHandler<LockStateEventArgs> LockStateRecalculated;

    void UpdateLocks(string path, bool isInit = false);

    void UpdateLocks(int processId);

    void DeleteLocks(string path);
}
