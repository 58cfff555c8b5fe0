using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Storage;

public interface IViewDownloadSettings
{
    bool ViewDownloadEnabled { get; }
}
