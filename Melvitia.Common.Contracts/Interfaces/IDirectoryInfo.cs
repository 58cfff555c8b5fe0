namespace Melvitia.Common.Contracts.Interfaces;

public interface IDirectoryInfo : IFileSystemInfo
{
}
