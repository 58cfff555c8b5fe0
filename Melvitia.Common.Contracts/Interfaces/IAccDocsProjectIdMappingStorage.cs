using Autodesk.Common.IO;
using Autodesk.Extensions;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAccDocsProjectIdMappingStorage
{
    bool IsEnabled { get; }
    void AddOrUpdate(string cwProjectId, string forgeDmProjectId, string forgeDmHubId);
}
