using System;
using System.IO;
using System.Linq;

namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Collects the log folders of the named connectors in the product's installation folder.</summary>
public sealed class ProductProgramFilesCollector : IFileCollector
{
    private readonly string[] _connectorNames;

    public ProductProgramFilesCollector(params string[] connectorNames)
    {
        _connectorNames = connectorNames;
    }

    public void CollectTo(string directoryFullPath)
    {
        var installFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Autodesk", "Desktop Connector");
        new FileCollectors(_connectorNames.Select(name => new FolderFileCollector(Path.Combine(installFolder, name, "Logs")).ToSubdirectory(name)))
            .CollectTo(directoryFullPath);
    }
}
