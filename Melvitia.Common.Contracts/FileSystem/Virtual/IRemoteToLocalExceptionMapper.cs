using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IRemoteToLocalExceptionMapper
{
    RemoteToLocalExceptionType MapException(Exception? exception);
}
