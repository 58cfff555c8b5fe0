using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Melvitia.Common.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.DependencyInjection;

public interface ISubscriptionManagerCWStorageOptions
{
    IFilePath DatabaseLocation { get; }
}
