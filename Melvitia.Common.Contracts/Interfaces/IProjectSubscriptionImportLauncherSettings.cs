using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProjectSubscriptionImportLauncherSettings
{
    bool IsAdminImportEnabled { get; }
    bool IsResetRecoveryEnabled { get; }
}
