using System;
using System.Diagnostics;
using Autodesk.Common;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IHostInformation
{
    System.Version VersionNumber { get; }

    string Bitness { get; }

    string Ring { get; }

    SingleSignOnEnvironment SingleSignOnEnvironment { get; }
}
