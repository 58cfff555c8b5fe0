using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockCheck
{
    bool? ShouldGetProcessesUsingFile(string path);

    IEnumerable<ProcessInfo> GetProcessesUsingFile(string path);
}
