using System.Diagnostics.CodeAnalysis;
using Autodesk.Common;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceLocationProvider
{
    string WorkspacePath { get; }
}
