using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileSystemOutOfProcess
{
    void DeleteDirectory(FolderPath path);

    void DeleteFile(FilePath path);

    Task DeleteFileAsync(FilePath path);

    void CreateDirectory(FolderPath path);

    void MoveFileOrDirectory(FileSystemPath sourcePath, FileSystemPath destinationPath);

    Task MoveFileOrDirectoryAsync(FileSystemPath sourcePath, FileSystemPath destinationPath);

    Task DeleteDirectoryAsync(FolderPath path);
}
