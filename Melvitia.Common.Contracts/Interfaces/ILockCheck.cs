using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockCheck
{
    bool? ShouldGetProcessesUsingFile(string path);
    IEnumerable<ProcessInfo> GetProcessesUsingFile(string path);
}
