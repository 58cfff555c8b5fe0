using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IChangeWorkspaceStartupPresenter
{
    Task AttemptWorkspaceChangeIfPendingAtStartupAsync(bool hasPendingActions, bool isOffline);
}
