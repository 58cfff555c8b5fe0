/*
 * Settings that name a drive type and its root folder path.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    public interface IRemoteFileSystemSettings
    {
        string DriveType { get; }
        FolderPath RootFolderPath { get; }
    }
}
