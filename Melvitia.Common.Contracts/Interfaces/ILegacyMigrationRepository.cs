using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILegacyMigrationRepository
{
    bool IsMigrated(string commonWorkspaceId);
}
