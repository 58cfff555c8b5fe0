using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IEngineSubscriptionRegistration
{
    void RegisterSubscription(Autodesk.Common.IO.FileSystemPath path);

    void UnregisterSubscription(Autodesk.Common.IO.FileSystemPath path);
}
