using System;
using System.IO;

namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Collects the product's folder in the machine's program data.</summary>
public sealed class ProductProgramDataFileCollector : IFileCollector
{
    public void CollectTo(string directoryFullPath)
        => new FolderFileCollector(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Desktop Connector"))
            .CollectTo(directoryFullPath);
}
