using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Melvitia.Common.Contracts;

namespace Melvitia.Common.Contracts.DependencyInjection;

public interface ISubscriptionManagerCWStorageOptions
{
    IFilePath DatabaseLocation { get; }
}
