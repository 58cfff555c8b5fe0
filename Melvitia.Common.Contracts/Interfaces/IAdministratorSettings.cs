using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAdministratorSettings
{
    string AdminOverrideWorkspaceLocation { get; }
    bool EnableProjectSubscriptionImport { get; }
}
