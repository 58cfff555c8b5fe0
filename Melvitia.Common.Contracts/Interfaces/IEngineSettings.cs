using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IEngineSettings
{
    string SyncRootPath { get; }
    bool UseDriveLevelFileSystemWatcher { get; }
}
