using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockTracker
{
    event EventHandler<LockStateEventArgs> LockStateChanged;
    event EventHandler<LockStateEventArgs> LockStateRecalculated;
    void UpdateLocks(string path, bool isInit = false);
    void DeleteLocks(string path);
}
