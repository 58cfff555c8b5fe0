using System;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IRemoteToLocalExceptionMapper
{
    RemoteToLocalExceptionType MapException(Exception? exception);
}
