using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public class NamingStandardChangedEventArgs : EventArgs
{
    public NamingStandardChangedEventArgs(FileSystemPath parentFolder, FileSystemPath folderPath, IFolderNamingStandard namingStandard)
    {
        ParentFolder = parentFolder;
        FolderPath = folderPath;
        NamingStandard = namingStandard;
    }

    public FileSystemPath ParentFolder { get; }

    public FileSystemPath FolderPath { get; }

    public IFolderNamingStandard NamingStandard { get; }
}
