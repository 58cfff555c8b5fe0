namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Sets and resets the custom icon of a folder in the shell.
    /// </summary>
    internal interface IShellCustomIconManager
    {
        void SetCustomFolderIcon(string folderPath, string iconPath);

        void ResetFolderIcon(string folderPath);
    }
}
