/*
 * Deserialization target for a folder's optional action and type lists, any of which may be null.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

internal sealed class FolderConfigurationResponse : IFolderConfigurationResponse
{
    public string[]? Actions { get; set; }
    public string[]? AllowedTypes { get; set; }
    public string[]? VisibleTypes { get; set; }
}
