/*
 * Returns an icon bitmap for a path's extension.
 */
using System.Windows.Media.Imaging;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IFileIconRetriever
    {
        BitmapSource GetExtensionIcon(IFileSystemPath filePath);
    }
}
