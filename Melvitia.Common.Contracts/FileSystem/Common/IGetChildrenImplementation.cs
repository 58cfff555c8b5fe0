using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IGetChildrenImplementation
{

}
