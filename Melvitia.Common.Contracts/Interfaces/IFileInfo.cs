namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileInfo : IFileSystemInfo
{
    long Length { get; }

    string Extension { get; }

    IDirectoryInfo Directory { get; }
}
