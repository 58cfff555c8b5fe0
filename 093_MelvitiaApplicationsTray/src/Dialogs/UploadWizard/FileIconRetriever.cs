using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Media.Imaging;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// The shell's small icon for files of a path's extension, fetched once per extension.
    /// </summary>
    internal sealed class FileIconRetriever : IFileIconRetriever
    {
        private readonly ConcurrentDictionary<string, BitmapSource> _iconsByExtension = new(StringComparer.OrdinalIgnoreCase);

        public BitmapSource GetExtensionIcon(IFileSystemPath filePath)
        {
            string extension = Path.GetExtension(filePath.Value);
            if (string.IsNullOrEmpty(extension))
            {
                extension = ".";
            }

            return _iconsByExtension.GetOrAdd(extension, e => ThumbnailAndIconUtilities.GetIconAsBitmapSource(e, ThumbnailAndIconUtilities.IconSize.Small));
        }
    }
}
