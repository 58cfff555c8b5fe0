using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Currency;

public interface IRemoteToLocalExceptionMapperAddIn
{
    /// <summary>What kind of failure the exception of a remote-to-local change stands for.</summary>
    RemoteToLocalExceptionType MapException(Exception? exception);
}
