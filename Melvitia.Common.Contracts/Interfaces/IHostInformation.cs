using Autodesk.Common;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IHostInformation
{
    System.Version VersionNumber { get; }
    string Bitness { get; }
    string Ring { get; }

    SingleSignOnEnvironment SingleSignOnEnvironment { get; }
}
