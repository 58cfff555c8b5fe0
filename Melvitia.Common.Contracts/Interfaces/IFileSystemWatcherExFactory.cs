namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileSystemWatcherExFactory
{
    /// <summary>Creates a watcher of the folder at path; it raises no events until enabled.</summary>
    IFileSystemWatcherEx Create(string path);
}
