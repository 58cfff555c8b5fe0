namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Describes the levels of file permission that Forge Docs supports and a given user can have on the file.
/// </summary>
public enum CanonicalFilePermission
{
    /// <summary>
    /// User does not have enough permissions to view/download.
    /// </summary>
    None,

    /// <summary>
    /// User has view permission to the file.
    /// </summary>
    View,

    /// <summary>
    /// User has download permission to the file.
    /// </summary>
    Download,

    /// <summary>
    /// User has markup permission to the file. It can view, download and edit markup.
    /// </summary>
    Markup,

    /// <summary>
    /// User has upload permission to the file.
    /// </summary>
    Upload,

    /// <summary>
    /// User has edit permission to the file. It can view, download, edit markup and upload.
    /// </summary>
    Edit,

    /// <summary>
    /// User has full control permission to the file. It can view, download, edit markup, upload and editing contents.
    /// </summary>
    FullControl
}
