using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Currency;

public interface IRemoteToLocalExceptionMapperAddIn
{

}
