namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Copies some diagnostic files into a folder.</summary>
public interface IFileCollector
{
    /// <exception cref="FileCollectorException">Some files could not be collected.</exception>
    void CollectTo(string directoryFullPath);
}
