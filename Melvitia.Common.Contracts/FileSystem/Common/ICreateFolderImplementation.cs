using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface ICreateFolderImplementation
{

}
