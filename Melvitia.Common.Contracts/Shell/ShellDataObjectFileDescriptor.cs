using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Shell;

/// <summary>A file a data object carries: the name it is to get at the destination and, when the source has one, its path.</summary>
public sealed class ShellDataObjectFileDescriptor
{
    public ShellDataObjectFileDescriptor(string destinationFilename, FileSystemPath? sourcePath)
    {
        DestinationFilename = destinationFilename;
        SourcePath = sourcePath;
    }

    public string DestinationFilename { get; }

    public FileSystemPath? SourcePath { get; }
}
