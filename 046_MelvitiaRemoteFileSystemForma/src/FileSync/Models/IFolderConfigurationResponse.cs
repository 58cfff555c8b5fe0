/*
 * Folder configuration lists of actions, allowed types and visible types.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    internal interface IFolderConfigurationResponse
    {
        string[] Actions { get; }
        string[] AllowedTypes { get; }
        string[] VisibleTypes { get; }
    }
}
