using System.Diagnostics;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProcessValidator
{
    /// <summary>True when the process may use the service.</summary>
    bool Validate(int processId);
}
